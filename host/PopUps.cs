// The pop-up frames every scene has: PopUpManager on "PopUpManager" with its panel manager and a frame for waiting,
// confirmation, messages and not-enough-money, each with the children PopUpFrame looks up.
using UnityEngine;

namespace GameHost
{
	public static class PopUps
	{
		public static PopUpManager Manager(Camera guiCamera)
		{
			GameObject go = Build.Object("PopUpManager");
			// Before the panel manager, so that its Start reaches the frames before they are dismissed.
			PopUpManager manager = Build.Add<PopUpManager>(go, m => m.GUICamera = guiCamera);
			UIPanelManager panels = Build.Add<UIPanelManager>(go);
			Frame("WaitingPopUp", panels);
			PopUpFrame confirmation = Frame("ConfirmationPopUp", panels, "Confirm", "OnDismissClickSound");
			confirmation.okText = Label(confirmation, 0);
			confirmation.cancelText = Label(confirmation, 1);
			PopUpFrame message = Frame("MessagePopUp", panels, "OnDismissClickSound");
			message.okText = Label(message, 0);
			PopUpFrame cash = Frame("NotEnoughCash", panels, "GoToStore", "PlayVideo", "OnDismissClickSound");
			cash.buyText = Label(cash, 0);
			cash.freeText = Label(cash, 1);
			cash.cancelText = Label(cash, 2);
			PopUpFrame purchase = Frame("ConfirmationPurchasePopUp", panels, "Confirm", "OnDismissClickSound");
			purchase.buyText = Label(purchase, 0);
			purchase.cancelText = Label(purchase, 1);
			return manager;
		}

		static SpriteText Label(PopUpFrame frame, int button)
		{
			return frame.transform.Find("Buttons").GetChild(button).Find("Text").GetComponent<SpriteText>();
		}

		// A frame whose buttons call the frame's methods, in order.
		public static PopUpFrame Frame(string name, UIPanelManager panels, params string[] buttons)
		{
			GameObject go = Build.Object(name, panels.transform);
			PopUpFrame frame = Build.Add<PopUpFrame>(go);
			Build.Add<EZScreenPlacement>(go);
			frame.PanelManager = panels;
			frame.PopUpPanel = Build.Add<UIPanel>(go);
			Build.Text("Name", go.transform);
			Build.Text("Text", go.transform);
			Transform row = Build.Object("Buttons", go.transform).transform;
			for (int i = 0; i < buttons.Length; i++) Build.Button("Button" + i, row, frame, buttons[i]);
			Transform card = Build.Object("Card", go.transform).transform;
			SimpleSprite background = Build.Add<SimpleSprite>(Build.Object("Background", card));
			Blank(background.gameObject);
			Build.Add<UIButton>(Blank(Build.Object("Background/BlackScreen", card)));
			foreach (string corner in new[] { "UpperLeft", "UpperRight", "BottomLeft", "BottomRight" })
				Build.Add<UIButton>(Build.Object(corner, card, typeof(BoxCollider)));
			foreach (string edge in new[] { "Upper", "Bottom", "Left", "Right" })
				Build.Add<SimpleSprite>(Build.Object(edge, card), s => s.pixelDimensions = new Vector2(16, 16));
			return frame;
		}

		// A placeholder sprite: a renderer with a blank texture.
		static GameObject Blank(GameObject go)
		{
			Build.Add<MeshRenderer>(go).material.mainTexture = new Texture2D(64, 64);
			return go;
		}
	}
}
