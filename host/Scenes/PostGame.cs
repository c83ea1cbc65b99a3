// The results after a custom game, spectated match or garage test run: the winner message, the winners' mechs on
// their pads, Rematch and Lobby.
using UnityEngine;

namespace Host
{
	public static class PostGameScene
	{
		[Scene("ScenePostGame")]
		static void Build()
		{
			UI.Preloader();
			var es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			var s = UI.Add<ScenePostGame>(UI.Obj("ScenePostGame", null, false));
			s.camera = UI.New<Camera>("Camera");
			s.mechPreviews = new DummyMechPreview[GameSession.MaxPlayers];
			s.previewPos = new Transform[GameSession.MaxPlayers];
			for (int i = 0; i < s.mechPreviews.Length; i++)
			{
				s.mechPreviews[i] = MechPreview.Create(null);
				s.mechPreviews[i].gameObject.SetActive(false);
				// the pads for i + 1 winners, side by side
				s.previewPos[i] = UI.Obj("Pads" + (i + 1)).transform;
				for (int j = 0; j <= i; j++)
					UI.Obj("Pad" + j, s.previewPos[i]).transform.position = new Vector3((j - i / 2f) * 8f, 0, 0);
			}
			s.headerBox = (RectTransform)UI.Rect("Header", canvas).transform;
			s.headerText = UI.Text(s.headerBox, "Text");
			s.overlay = UI.Image(canvas, "Overlay").rectTransform;
			s.menuCustomGame = UI.Rect("Menu", canvas, false);
			s.buttonRematch = UI.Button(s.menuCustomGame.transform, "Rematch", s.Rematch, "REMATCH");
			s.buttonLobby = UI.Button(s.menuCustomGame.transform, "Lobby", s.ReturnToLobby, "LOBBY");
			UI.Column(0f, 0f, s.buttonRematch, s.buttonLobby);
			s.playerInput = UI.New<PlayerInputUI>("Input");
			s.eventSystem = es;
			s.gameObject.SetActive(true);
		}
	}
}
