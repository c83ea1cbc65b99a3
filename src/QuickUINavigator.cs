/*
 * Maps a player's start and cancel input onto UI actions while this object is enabled. Start
 * clicks acceptButton. Cancel hides the close_OnCancel objects, shows the open_OnCancel objects,
 * then clicks backButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickUINavigator : MonoBehaviour 
{
    [SerializeField]
    private Button acceptButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private PlayerInputUI inputUI;

    [SerializeField]
    private GameObject[] open_OnCancel;
    [SerializeField]
    private GameObject[] close_OnCancel;

    /// <summary>
    /// Stops a second subscription: Start and OnEnable both run on first activation, and without
    /// this flag each input would run its handler twice.
    /// </summary>
    bool isSubscribed;

	void Start () 
	{
        Subscribe();	
	}

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        Unsubscribe();    
    }

    void Subscribe()
    {
        if ( !isSubscribed )
        {
            isSubscribed = true;
            inputUI.onStart += OnAccept;
            inputUI.onCancel += OnCancel;
        }
    }
    void Unsubscribe()
    {
        if ( isSubscribed )
        {
            isSubscribed = false;
            inputUI.onStart -= OnAccept;
            inputUI.onCancel -= OnCancel;
        }
    }

    public void OnAccept()
    {
        if ( acceptButton != null )
        {
            acceptButton.onClick.Invoke();
        }
    }
    public void OnCancel()
    {
        // Closing runs before opening, so an object in both lists ends up shown.
        for ( int i = 0; i < close_OnCancel.Length; i++ )
        {
            close_OnCancel[ i ].SetActive( false );
        }
        for ( int i = 0; i < open_OnCancel.Length; i++ )
        {
            open_OnCancel[ i ].SetActive( true );
        }

        if ( backButton != null )
        {
            backButton.onClick.Invoke();
        }
    }
}
