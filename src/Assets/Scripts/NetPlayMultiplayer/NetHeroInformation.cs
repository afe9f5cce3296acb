/*
 * In Awake, loads every GameObject under Resources/HeroesStats. For each one whose HeroStats has
 * crystals or gold, or is playable or coming soon, it adds a heroTemplate row to the scroll list,
 * then appends lastItem as the final row.
 */
using UnityEngine;

public class NetHeroInformation : MonoBehaviour {
	
	public GameObject heroTemplate;
	public GameObject lastItem;
	private UIScrollList scrollList;

	// Use this for initialization
	void Awake () 
	{
		scrollList = GetComponent <UIScrollList>();
		
		UnityEngine.Object[] g;
		g = Resources.LoadAll("HeroesStats",typeof(GameObject));
		
		int i;
		for(i = 0; i < g.Length; i++)
		{
			GameObject temp = g[i] as GameObject;
			HeroStats HSO = temp.GetComponent<HeroStats>();
			
			if(HSO.crystals != 0 || HSO.gold != 0 || HSO.playable || HSO.comingSoon)
			{
				IUIListObject uii = scrollList.CreateItem(heroTemplate);

				// i is the position among the loaded assets, not the row position in the list.
				uii.gameObject.GetComponent<HeroSelectionTemplate>().SetTemplate(HSO, i, false);
			}
			
			g[i] = null;
		}
		// add the button to the end of the list
		scrollList.CreateItem(lastItem);
		g = null;
	}
}
