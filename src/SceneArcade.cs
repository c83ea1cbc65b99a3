/*
 * Runs the arcade mech-select screen, where a mech menu leads to a difficulty menu that starts an
 * arcade session. Start fills the button labels and previews and picks the first profile. Input
 * and the cancel-to-Back link are only registered once the preloader reports it has finished. A
 * mech is picked by highlighting its slot, and selecting the already chosen mech again opens the
 * difficulty menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class SceneArcade : MonoBehaviour
{
    [Header("User Interface")]
    public SceneLoader sceneLoader;
    public DummyMechPreview mechPreview;
    public RectTransform pointer;
    public GameObject mechMenu;
    public GameObject difficultyMenu;
    public Button[] mechButton;
    public Text[] mechButtonText;
    public Button[] difficultyButton;
    public Button backButton;

    [Header("Input")]
    public EventSystem eventSystem;
    public PlayerInputUI playerInput;

    [Header("Arcade Ladders")]
    public ArcadeLadder[] arcadeLadders;

    /// <summary>
    /// Starts at 0, matching the profile Start already previews, so a first highlight of slot 0
    /// returns early in HighlightMech.
    /// </summary>
    private int highlightedMech;
    private int highlightedDifficulty;
    private MechProfile playerMechProfile;
    private GameObject activeMenu;

    private void Start()
    {
        ResetMechNames();

        Preloader.Instance.onPreloaderFinished += OnPreloadFinished;

        mechPreview.LoadProfile(Profile.Instance.mechProfiles[0]);
        activeMenu = mechMenu;
        playerMechProfile = Profile.Instance.mechProfiles[0];
    }

    public void OnPreloadFinished()
    {
        // Register rewired input
        playerInput.Initialize(ReInput.players.GetPlayer(1));
        playerInput.onCancel += Back;
    }

    public void SelectMech(int slot)
    {
        MechProfile mechProfile = Profile.Instance.mechProfiles[slot];

        // Compared by reference, so a slot only opens the difficulty menu once it is already the
        // chosen mech, for example after HighlightMech picked it.
        if(playerMechProfile == mechProfile)
        {
            ShowDifficultyMenu();
        }
        else
        {
            playerMechProfile = mechProfile;
        }
    }

    public void HighlightMech(int slot)
    {
        if(highlightedMech == slot)
        {
            return;
        }

        // A negative slot clears the chosen mech while highlightedMech keeps its old value.
        if(slot >= 0)
        {
            highlightedMech = slot;
            mechPreview.LoadProfile(Profile.Instance.mechProfiles[slot]);

            SetPointerTarget(mechButton[slot].transform as RectTransform);

            // Highlighting picks the mech only while the mech menu is active.
            if(activeMenu == mechMenu)
            {
                SelectMech(slot);
            }
        }
        else
        {
            playerMechProfile = null;
            SetPointerTarget(null);
        }
    }

    public void HighlightDifficulty(int slot)
    {
        highlightedDifficulty = slot;

        SetPointerTarget(difficultyButton[slot].transform as RectTransform);
    }

    public void ShowMechMenu()
    {
        mechMenu.SetActive(true);
        difficultyMenu.SetActive(false);
        Utility.SelectButton(mechButton[highlightedMech].gameObject, eventSystem);

        activeMenu = mechMenu;
    }

    public void ShowDifficultyMenu()
    {
        mechMenu.SetActive(false);
        difficultyMenu.SetActive(true);
        Utility.SelectButton(difficultyButton[highlightedDifficulty].gameObject, eventSystem);

        activeMenu = difficultyMenu;
    }

    /// <summary>
    /// The same difficultyIndex picks the ladder and is cast to ComputerLevel, so it must lie
    /// inside arcadeLadders; the session must exist before StartLadder reads Instance.
    /// </summary>
    public void StartGame(int difficultyIndex)
    {
        // Start singletons using Arcade Gameplay
        GameArcadeSession.New(arcadeLadders[difficultyIndex], (ComputerLevel)difficultyIndex);

        // Start up our arcade ladder
        GameArcadeSession.Instance.StartLadder(playerMechProfile);

        Preloader.Instance.LoadScene("ScenePreGame");
    }


    public void SetPointerTarget(RectTransform target)
    {
        // A null target leaves the pointer as it is.
        if(target != null)
        {
            pointer.gameObject.SetActive(true);

            // Cancelling with completion run makes an interrupted move snap to its own end first,
            // and the new 0.1 second move then starts from there.
            LeanTween.cancel(pointer.gameObject, true);
            LeanTween.move(pointer, target.anchoredPosition, 0.1f).setOnComplete(() =>
            {
                pointer.anchoredPosition = target.anchoredPosition;
            });
        }
    }

    private void ResetMechNames()
    {
        for(int i = 0; i < Profile.Instance.mechProfiles.Count; i++)
        {
            MechProfile profile = Profile.Instance.mechProfiles[i];
            // mechButtonText needs at least as many entries as there are profiles.
            mechButtonText[i].text = profile.name.ToUpper();
        }
    }

    private void Back()
    {
        // Cancel from the difficulty menu returns to the mech menu; anywhere else it acts as a
        // click on the back button.
        if(activeMenu == difficultyMenu)
        {
            ShowMechMenu();
        }
        else
        {
            backButton.onClick.Invoke();
        }
    }
}
