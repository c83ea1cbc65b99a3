/*
 * Runs a tabbed options screen. It gives the child controls the shared PlayerInputUI and the
 * current EventSystem, maps cancel to the back button, and maps page up and page down to cycling
 * through tabs. It also swaps panels, and switches the objects in tempDisable, on open and close.
 * The input handlers are attached in OnEnable and removed in OnDisable, so they only run while the
 * screen is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    public PlayerInputUI playerInputUI;

    [SerializeField] private GameObject[] panels;
    [SerializeField] private NavigationTab[] navTabs;
    [SerializeField] private Button backButton;

    [Header("Misc")]
    [SerializeField] private GameObject[] tempDisable;

    [Header("Data")]
    [SerializeField] private GameplaySettings gameplaySettings;
    [SerializeField] private FocusOnEnable[] focusChildren;
    [SerializeField] private OptionsTrigger[] optionTriggers;

    private int navIndex;
    private bool isNavMode;

    /// <summary>
    /// Each OptionsTrigger needs playerInputUI set before its own Subscribe runs on select or
    /// hover. Each FocusOnEnable gets whichever EventSystem is current when this runs.
    /// </summary>
    public void Initialize()
    {
        for (int i = 0; i < focusChildren.Length; i++)
            focusChildren[i].eventSystem = UnityEngine.EventSystems.EventSystem.current;

        for (int i = 0; i < optionTriggers.Length; i++)
            optionTriggers[i].playerInputUI = playerInputUI;
    }

    void Awake()
    {
        Initialize();
    }

    #region Subscription
    private void OnEnable()
    {
        Subscribe();
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        playerInputUI.onCancel += onBack;
        playerInputUI.onPageUp += OnPrevious;
        playerInputUI.onPageDown += OnNext;
    }

    private void Unsubscribe()
    {
        playerInputUI.onCancel -= onBack;
        playerInputUI.onPageUp -= OnPrevious;
        playerInputUI.onPageDown -= OnNext;
    }

    private void onBack()
    {
        backButton.onClick.Invoke();
    }

    private void OnNext()
    {
        // navIndex wraps at both ends. Example: with three tabs, Next from 2 gives 0 and Previous
        // from 0 gives 2.
        navIndex++;
        if (navIndex >= navTabs.Length)
            navIndex = 0;
        SelectNavTab();
    }

    private void OnPrevious()
    {
        navIndex--;
        if (navIndex < 0)
            navIndex = navTabs.Length - 1;
        SelectNavTab();
    }

    /// <summary>
    /// Clicks the tab's button, then leaves only that tab interactable with its pointer shown, and
    /// every other tab non-interactable.
    /// </summary>
    private void SelectNavTab()
    {
        navTabs[navIndex].GetComponent<Button>().onClick.Invoke();

        ToggleNavtabInteraction();
    }

    private void ToggleNavtabInteraction()
    {
        bool isInteractable = false;

        for (int i = 0; i < navTabs.Length; i++)
        {
            if (i == navIndex)
                isInteractable = true;
            else
                isInteractable = false;

            navTabs[i].GetComponent<Button>().interactable = isInteractable;

            navTabs[i].TogglePointer(isInteractable);
        }
    }
    #endregion

    #region Core
    /// <summary>
    /// Clearing the selection first keeps focus from staying on an object inside a panel that is
    /// being hidden. The given panel is activated even if it is not in panels.
    /// </summary>
    public void EnablePanel(GameObject panel)
    {
        Utility.SelectButton(null);
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
        panel.SetActive(true);
    }

    /// <summary>
    /// CloseOptions and OpenOptions switch tempDisable the opposite way to this screen, so those
    /// objects are off only while options are open.
    /// </summary>
    public void CloseOptions()
    {
        for (int i = 0; i < tempDisable.Length; i++)
        {
            tempDisable[i].SetActive(true);
        }

        gameObject.SetActive(false);
    }

    public void OpenOptions()
    {
        for (int i = 0; i < tempDisable.Length; i++)
        {
            tempDisable[i].SetActive(false);
        }

        gameObject.SetActive(true);
    }
    #endregion
}
