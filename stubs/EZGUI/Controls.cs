// Stand-in for EZGUI's controls: UIButton (a press invokes methodToInvoke on scriptWithMethodToInvoke, private methods
// too, as EZGUI does), UIBtnChangePanel, the scroll list and its items, panels and their manager.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : SpriteRoot
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;

	public string Text
	{
		get { SpriteText t = GetComponentInChildren<SpriteText>(); return t != null ? t.Text : ""; }
		set { SpriteText t = GetComponentInChildren<SpriteText>(); if (t != null) t.Text = value; }
	}

	// A finger lifted on the button: what the touch on its collider does in EZGUI.
	public virtual void Tap()
	{
		if (scriptWithMethodToInvoke != null && methodToInvoke != "") scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}
}

public class UIBtnChangePanel : UIButton
{
	public UIPanelManager panelManager;
	public string panel = "";

	public override void Tap()
	{
		base.Tap();
		UIPanelManager m = panelManager != null ? panelManager : GetComponentInParent();
		if (m != null) m.BringIn(panel);
	}
	UIPanelManager GetComponentInParent()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanelManager m = t.GetComponent<UIPanelManager>();
			if (m != null) return m;
		}
		return null;
	}
}

public interface IUIListObject
{
	GameObject gameObject { get; }
	int Index { get; set; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }
}

public class UIScrollList : MonoBehaviour
{
	readonly List<IUIListObject> items = new List<IUIListObject>();
	public Vector2 viewableArea;
	public float itemSpacing;
	public float scrollPosition;

	public int Count { get { return items.Count; } }
	public IUIListObject GetItem(int i) { return items[i]; }

	public IUIListObject CreateItem(GameObject prefab) { return CreateItem(prefab, items.Count); }
	public IUIListObject CreateItem(GameObject prefab, int position)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		IUIListObject item = null;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (mb is IUIListObject) item = (IUIListObject)mb;
		if (item == null)
		{
			Debug.LogError("Prefab \"" + prefab.name + "\" has no IUIListObject component.");
			Destroy(go);
			return null;
		}
		InsertItem(item, position);
		return item;
	}

	public void AddItem(IUIListObject item) { InsertItem(item, items.Count); }
	void InsertItem(IUIListObject item, int position)
	{
		item.gameObject.transform.parent = transform;
		items.Insert(Mathf.Clamp(position, 0, items.Count), item);
		PositionItems();
	}

	public void RemoveItem(IUIListObject item, bool destroy)
	{
		if (!items.Remove(item)) return;
		if (destroy) Destroy(item.gameObject);
		PositionItems();
	}
	public void RemoveItem(int index, bool destroy) { RemoveItem(items[index], destroy); }

	// Lays the items out one after another, top to bottom.
	public void PositionItems()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			items[i].gameObject.transform.localPosition = new Vector3(0, -i * itemSpacing, 0);
		}
	}
	public void ScrollListTo(float pos) { scrollPosition = Mathf.Clamp01(pos); }
	public void SetViewableAreaPixelDimensions(Camera cam, int w, int h) { viewableArea = new Vector2(w, h); }
}

// A panel stays active when dismissed, as EZGUI's do (messages still reach it); it is only out of sight.
public class UIPanel : MonoBehaviour
{
	bool shown = true;
	public bool Shown { get { return shown; } }
	internal void Show(bool on) { shown = on; }

	public void BringIn() { Show(true); }
	public void Dismiss()
	{
		UIPanelManager m = transform.parent != null ? transform.parent.GetComponent<UIPanelManager>() : null;
		if (m != null && m.CurrentPanel == this) m.Dismiss();
		else Show(false);
	}
}

// Shows one of its child panels at a time.
public class UIPanelManager : MonoBehaviour
{
	// The panel shown at start; the others start dismissed.
	public UIPanel initialPanel;
	UIPanel current;
	public UIPanel CurrentPanel { get { return current; } }

	void Awake()
	{
		foreach (UIPanel p in Panels()) p.Show(p == initialPanel);
		if (initialPanel != null) current = initialPanel;
	}

	List<UIPanel> Panels()
	{
		List<UIPanel> list = new List<UIPanel>();
		foreach (Transform t in transform) { UIPanel p = t.GetComponent<UIPanel>(); if (p != null) list.Add(p); }
		return list;
	}

	public void BringIn(UIPanel panel)
	{
		if (panel == null) return;
		if (current != null && current != panel) current.Show(false);
		current = panel;
		panel.Show(true);
	}
	public void BringIn(string name) { BringIn(Panels().Find(p => p.name == name)); }
	public void BringIn(int index) { List<UIPanel> all = Panels(); if (index >= 0 && index < all.Count) BringIn(all[index]); }
	public void BringInImmediate(string name) { BringIn(name); }
	public void Dismiss()
	{
		if (current != null) current.Show(false);
		current = null;
	}
}
