/*
 * Grants a skill's buff to one of the local player's heroes, at most once per hero slot until it
 * is removed. StartMe binds the Skill and its child SkillTargets and SkillPosition, and makes the
 * first entry of InputController.instance.myHeroes the skill's hero. ActivatePassive applies the
 * buff and current effect to the hero at the given index. DeactivatePassive removes that buff and
 * resets the skill.
 */
using UnityEngine;

public class ItemHeroBuffPassive : MonoBehaviour
{
    //constants for Iteam USE
    const string PLAY = "Play";
    const string ACTIVATE = "Activate";
    const string SKILL_PASS_1 = "SkillPass1";
    const string SKILL_PASS_2 = "SkillPass2";
	
    private Skill skill;
    private SkillPosition skillPosition;
    private SkillTargets skillTargets;
    private int skillIndex = -1;
    private int team;
    private Transform myTransform;
    /// <summary>
    /// One flag per hero slot, so index must be 0 to 2 or both methods throw
    /// IndexOutOfRangeException.
    /// </summary>
    private bool[] isUsed = new bool[3];
	
    private void StartMe()
    {
        skill = GetComponent<Skill>();
        skill.hero = ((Component)InputController.instance.myHeroes[0]).gameObject;
        skillTargets = GetComponentInChildren<SkillTargets>();
        skillPosition = GetComponentInChildren<SkillPosition>();
        myTransform = transform;
    }

    public void ActivatePassive(int index)
    {
        if (isUsed[index]) return;
        isUsed[index] = true;
        skillPosition.SetPositions();
        skillPosition.SetCanUseSkill(true);
        skillTargets.SetCanUseSkill(true);
        skill.ApplyEffectBuffAgent(((Component)InputController.instance.myHeroes[index]).gameObject);
        skill.ApplyEffectCurrentAgent(((Component)InputController.instance.myHeroes[index]).gameObject);
    }
	
    void DeactivatePassive(int index)
    {
        skill.RemoveBuff(((Component)InputController.instance.myHeroes[index]).gameObject);
        isUsed[index] = false;
        skill.ResetScriptz();
    }
}
