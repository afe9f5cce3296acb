using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void AMatchStartsWithBothTeamsTheMapAndTheHud()
	{
		Play.ToMenu(new Dictionary<string, int> { { "Ravager" + SaveKey.HERO_CURRENT_LEVEL, 3 }, { "Ravager" + SaveKey.HERO_SKILL_LEVEL_PREFIX + 0, 1 } });
		Play.Tap(Play.Maps + "MapCard(Clone)[0]/Card/Button/Available");
		Play.Tap("Menu/MainMenu/Play");
		Engine.Seconds(3);

		SceneInitializer match = SceneInitializer.instance;
		Assert.Equal(3, match.Heroes01.Count);
		AttributesController ravager = match.Heroes01[0].GetComponent<AttributesController>();
		Assert.True(ravager.isPlayer);
		Assert.Equal(3, ravager.levelCurrent);
		Assert.Equal(1, ravager.skillController.skillLevels[0]);
		Assert.Equal(2, ravager.skillPoints);
		Assert.Equal(LayerMask.NameToLayer("BlueSide"), ravager.gameObject.layer);
		Assert.Equal(new[] { "Crusader", "Soultaker" }, match.Heroes02.ConvertAll(h => h.GetComponent<AttributesController>().sName).ToArray());
		Assert.Equal(LayerMask.NameToLayer("RedSide"), match.Heroes02[0].layer);
		Assert.NotNull(GameObject.Find("NEXUS E TORRES"));
		Assert.Equal(GameObject.Find("BlueSpawn1").transform.position, ravager.transform.position);
		Assert.Equal("RAVAGER", Play.Text("GUICamera/HUDPanel/HeroHUDName"));
		Assert.False(LoadingManager.instance.loadingScreen.activeSelf);
	}
}
