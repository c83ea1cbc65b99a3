/*
 * Hands out spawn transforms for up to four teams, one at a time, keeping an occupied flag for
 * each transform. Initialize must run first to size the flag arrays to match the transform arrays.
 * GetFreeSlot then maps team numbers 1 to 4 to a transform array and its flags, and claims the
 * first unflagged entry. Nothing here clears a flag after Initialize, so each slot is handed out
 * once.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class SpawnPoints
	{
		public Transform[] teamA;
		public Transform[] teamB;
		public Transform[] teamC;
		public Transform[] teamD;

		bool[] occupied_TeamA;
		bool[] occupied_TeamB;
		bool[] occupied_TeamC;
		bool[] occupied_TeamD;

		public void Initialize ()
		{
			occupied_TeamA = new bool[teamA.Length];
			for(int i = 0; i < teamA.Length; i++)
			{
				occupied_TeamA[i] = false;
			}

			occupied_TeamB = new bool[teamB.Length];
			for(int i = 0; i < teamB.Length; i++)
			{
				occupied_TeamB[i] = false;
			}

			occupied_TeamC = new bool[teamC.Length];
			for(int i = 0; i < teamC.Length; i++)
			{
				occupied_TeamC[i] = false;
			}
			
			occupied_TeamD = new bool[teamD.Length];
			for(int i = 0; i < teamD.Length; i++)
			{
				occupied_TeamD[i] = false;
			}
		}

		/// <summary>
		/// Scans the team's flags in order, marks the first free one taken and returns its
		/// transform. Example: flags [true, false, false] return the second transform and become
		/// [true, true, false]. When every flag is set, or Initialize has not run, the first
		/// transform is returned without marking anything.
		/// </summary>
		public Transform GetFreeSlot ( int teamNumber )
		{
			Transform[] transArray = GetTransformArray(teamNumber);
			bool[] flagArray = GetFlagArray(teamNumber);
			if(transArray != null && flagArray != null)
			{
				int index = 0;
				Transform slot = transArray[0];
				foreach(bool value in flagArray)
				{
					if(!value)
					{
						flagArray[index] = true;
						slot = transArray[index];
						break;
					}
					index ++;
				}
				return slot;
			}
			else return transArray[0];
		}

		Transform[] GetTransformArray ( int teamNumber )
		{
			if( teamNumber == 1 )
				return teamA;
			else if( teamNumber == 2 )
				return teamB;
			else if( teamNumber == 3 )
				return teamC;
			else if( teamNumber == 4 )
				return teamD;
			return null;
		}

		bool[] GetFlagArray ( int teamNumber )
		{
			if( teamNumber == 1 )
				return occupied_TeamA;
			else if( teamNumber == 2 )
				return occupied_TeamB;
			else if( teamNumber == 3 )
				return occupied_TeamC;
			else if( teamNumber == 4 )
				return occupied_TeamD;
			return null;
		}
	}
}
