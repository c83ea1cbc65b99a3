/*
 * When enabled, finds the control layout most players use and shows its control hints. It hides
 * all hints when that layout is the keyboard or when no listed layout counts above zero. Players
 * whose layout matches are marked in controlUsers. controlDisplay must be at least as long as
 * controlNames, and controlUsers at least GameSession.MaxPlayers long.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreloaderControlDisplay : MonoBehaviour 
{
	public GameObject controlRoot;
	public GameObject[] controlDisplay;
	public GameObject[] controlUsers;
	public string[] controlNames;

	void OnEnable()
	{
		string mostUsedLayout = GetMostUsedLayout();

		if ( mostUsedLayout == "Keyboard" ) 
		{
			controlRoot.SetActive( false );
		}
		else
		{
			controlRoot.SetActive( true );

			for ( int i = 0; i < controlNames.Length; i++ )
			{
				if ( controlNames[ i ] == mostUsedLayout )
				{
					controlDisplay[ i ].SetActive( true );
				}	
				else
				{	
					controlDisplay[ i ].SetActive( false );
				}	
			}

			if ( GameSession.Instance != null ) 
			{
				for ( int i = 0; i < GameSession.MaxPlayers; i++ )
				{
					// GetControlLayout takes 1-based player numbers while controlUsers is 0-based,
					// so slot i shows player i + 1.
					var player = i + 1;
					var layout = GameSession.Instance.GetControlLayout( player );

					if ( layout == mostUsedLayout )
					{
						controlUsers[ i ].SetActive( true );
					}
					else
					{
						controlUsers[ i ].SetActive( false );
					}
				}
			}
		}	
	}

	string GetMostUsedLayout()
	{
		int count = 0;
		string mostUsedLayout = "Keyboard";

		foreach ( string layout in controlNames )
		{
			int layoutCount = GetCount( layout );

			// Strict greater-than keeps the earlier name on a tie, and a count of 0 never replaces
			// the keyboard default.
			if ( layoutCount > count )
			{
				count = layoutCount;
				mostUsedLayout = layout;
			}
		}

		return mostUsedLayout;
	}

	int GetCount( string layout ) 
	{
		// The dictionary is rebuilt from every player's layout for each layout asked about.
		Dictionary<string, int> layouts = new Dictionary<string, int>();

		if ( GameSession.Instance != null ) 
		{
			for ( int i = 1; i <= GameSession.MaxPlayers; i++ )
			{
				var playerLayout = GameSession.Instance.GetControlLayout( i );
				layouts.TryAddValue( playerLayout, 1 );
			}
		}

		if ( layouts.ContainsKey( layout ) )
		{
			return layouts[ layout ];
		}

		return 0;
	}
}
