// The arcade scenes: mech and difficulty choice, the versus screen before each match, and the result room after it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>An inspector EventTrigger's Select and PointerEnter entries, both calling one method.</summary>
	public class SelectTrigger : MonoBehaviour, ISelectHandler, IPointerEnterHandler
	{
		/// <summary>
		/// Invoked with no null check from both handlers, so it must be assigned before the object
		/// can be selected or hovered, as Arcade does right after AddComponent.
		/// </summary>
		public Action onSelect;
		/// <summary>
		/// Selection by keyboard or pad and hover by the mouse both reach the same callback, so the
		/// highlight follows whichever device is moving.
		/// </summary>
		public void OnSelect(BaseEventData eventData) { onSelect(); }
		public void OnPointerEnter(PointerEventData eventData) { onSelect(); }
	}

	/// <summary>
	/// Each builder carries a Scene attribute naming the scene it assembles; they share the pattern
	/// of building inactive, wiring fields, then activating.
	/// </summary>
	public static class ArcadeScenes
	{
		[Scene("SceneArcade")]
		static void Arcade()
		{
			UI.Preloader();
			var es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			// The scene object is created with its active flag false and switched on only at the
			// end, so SceneArcade wakes after every field below is wired.
			var s = UI.Add<SceneArcade>(UI.Obj("SceneArcade", null, false));
			s.eventSystem = es;
			s.playerInput = UI.New<PlayerInputUI>("Input");
			// The loader is handed the same PlayerInputUI instance as the scene, so both read one
			// input source.
			s.sceneLoader = UI.New<SceneLoader>("SceneLoader", null, l => l.playerInput = s.playerInput);
			s.mechPreview = MechPreview.Create(null);
			s.pointer = (RectTransform)UI.Rect("Pointer", canvas).transform;
			s.mechMenu = UI.Rect("MechMenu", canvas);
			s.difficultyMenu = UI.Rect("DifficultyMenu", canvas, false);
			// One mech button per mech profile; n is also used below to push GARAGE and BACK
			// beneath the last mech row.
			int n = Profile.Instance.mechProfiles.Count;
			s.mechButton = new Button[n];
			s.mechButtonText = new Text[n];
			for (int i = 0; i < n; i++)
			{
				// Copied so each lambda captures its own index; the for-loop variable is shared by
				// all iterations, and capturing i directly would make every button call
				// SelectMech(n).
				int slot = i;
				Button b = s.mechButton[i] = UI.Button(s.mechMenu.transform, "Mech" + i, () => s.SelectMech(slot), "");
				s.mechButtonText[i] = b.GetComponentInChildren<Text>();
				// The highlight component is told which slot it stands for, the same index its
				// button selects.
				UI.Add<ArcadeMechSelectButton>(b.gameObject, m => { m.sceneArcade = s; m.mechToHighlight = slot; });
			}
			// The number of difficulty buttons follows the ladders, and each label is the
			// ComputerLevel enum name for that index in upper case.
			s.arcadeLadders = Content.ArcadeLadders;
			s.difficultyButton = new Button[s.arcadeLadders.Length];
			for (int i = 0; i < s.difficultyButton.Length; i++)
			{
				int d = i;
				s.difficultyButton[i] = UI.Button(s.difficultyMenu.transform, "Difficulty" + i, () => s.StartGame(d), ((ComputerLevel)i).ToString().ToUpper());
				// Clicking starts the game at that difficulty, while merely selecting or hovering
				// it only highlights it, through SelectTrigger.
				s.difficultyButton[i].gameObject.AddComponent<SelectTrigger>().onSelect = () => s.HighlightDifficulty(d);
			}
			// The garage, left for the arcade again by its back button (SceneLoader.GarageBackButton).
			Button garage = UI.Button(s.mechMenu.transform, "GARAGE", () => s.sceneLoader.LoadScene("SceneGarage"), "GARAGE");
			// BACK is parented to the canvas, not to MechMenu like GARAGE.
			s.backButton = UI.Button(canvas, "Back", () => s.sceneLoader.LoadScene("SceneTitle"), "BACK");
			UI.Column(0f, 0f, s.mechButton);
			UI.Column(0f, 0f, s.difficultyButton);
			// GARAGE and BACK start n rows below the mech column's origin; with three mechs they
			// begin at -3 × RowHeight, just under Mech2.
			UI.Column(0f, -UI.RowHeight * n, garage, s.backButton);
			// The first mech button holds the initial selection.
			es.firstSelectedGameObject = s.mechButton[0].gameObject;
			s.gameObject.SetActive(true);
		}

		[Scene("ScenePreGame")]
		static void PreGame()
		{
			UI.Preloader();
			Transform canvas = UI.Canvas("Canvas").transform;
			var s = UI.Add<ScenePreGame>(UI.Obj("ScenePreGame", null, false));
			// PreGame and PostGame share one camera rig from Room.
			Room(out s.camera, out s.cameraStart, out s.cameraEnd);
			s.initialDelay = 0.5f;
			s.cameraZoomDuration = 1.5f;
			s.textHeader = UI.Text(canvas, "Header");
			s.textBigTitle = UI.Text(canvas, "Title");
			s.textMechName1 = UI.Text(canvas, "Mech1");
			s.textMechName2 = UI.Text(canvas, "Mech2");
			// Two-player previews fill from index 1; more players fill from 0.
			s.mechPreviews = new[] { MechPreview.Create(null), MechPreview.Create(null), MechPreview.Create(null) };
			s.gameObject.SetActive(true);
		}

		/// <summary>
		/// The result room reuses the pre-game camera rig and timings, then adds the two choices.
		/// </summary>
		[Scene("ScenePostGameArcade")]
		static void PostGame()
		{
			UI.Preloader();
			var es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			var s = UI.Add<ScenePostGameArcade>(UI.Obj("ScenePostGameArcade", null, false));
			Room(out s.camera, out s.cameraStart, out s.cameraEnd);
			s.initialDelay = 0.5f;
			s.cameraZoomDuration = 1.5f;
			s.imageHeader = UI.Image(canvas, "Header");
			s.imageBar = UI.Image(canvas, "Bar");
			s.textHeader = UI.Text(s.imageHeader.transform, "Text", "VICTORY");
			s.buttonNextMatch = UI.Button(canvas, "NextMatch", s.NextMatch, "NEXT MATCH");
			// The label of NEXT MATCH is kept so its text can be changed after building.
			s.textNextMatch = s.buttonNextMatch.GetComponentInChildren<Text>();
			s.buttonLobby = UI.Button(canvas, "Lobby", s.ReturnToTitle, "QUIT");
			UI.Column(0f, 0f, s.buttonNextMatch, s.buttonLobby);
			// NEXT MATCH takes the initial selection, above QUIT in the column.
			es.firstSelectedGameObject = s.buttonNextMatch.gameObject;
			s.mechPreview = MechPreview.Create(null);
			s.playerInput = UI.New<PlayerInputUI>("Input");
			s.sceneLoader = UI.New<SceneLoader>("SceneLoader", null, l => l.playerInput = s.playerInput);
			s.gameObject.SetActive(true);
		}

		/// <summary>
		/// Start sits at (0, 2, -8) and end at (0, 1.5, -4), so the move between them is 4 units
		/// forward along z and 0.5 down.
		/// </summary>
		static void Room(out Camera camera, out Transform start, out Transform end)
		{
			camera = UI.New<Camera>("Camera");
			start = UI.Obj("CameraStart").transform;
			start.position = new Vector3(0f, 2f, -8f);
			end = UI.Obj("CameraEnd").transform;
			end.position = new Vector3(0f, 1.5f, -4f);
		}
	}
}
