// The input editor's data: which key or pad element each Rewired action sits on, per controller, category and layout.
using Rewired;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class InputMaps
	{
		public static void Define()
		{
			RewiredInput.ClearMaps();
		}
	}
}
