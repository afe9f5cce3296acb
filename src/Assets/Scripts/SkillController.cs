/*
 * Holds a hero's four skill slots: their spawned skill objects, levels, caps and states, plus the
 * shared HUD icons and cancel buttons found by scene name in Awake. StartSkillController must run
 * first to replace each slot's prefab with a spawned instance. Later calls level skills with skill
 * points, start skills through each Skill component and switch icon UV rects between normal and
 * gray. Slot 3 is handled apart throughout, with a cap of 6 and a five-level step, while the other
 * slots cap at 8.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillController : MonoBehaviour {
    public GameObject[] skill = new GameObject[4];
    public int[] skillLevels = new int[4]; // 0 for locked(not available in the level), 1'n' for available and racking that many points in the moment      
    public int[] maxSkillLevels = new int[4];

    Rect[] normalIcons=new Rect[4];
    Rect[] grayIcons=new Rect[4];

    private const string SKILL = "Skill";
    private const string USE_SKILL = "UseSkill";
    
    public List<GameObject> cancelIcon=new List<GameObject>();
    /// <summary>
    /// Gray state is recorded for every hero, though only the player's icons change.
    /// </summary>
    public bool[] inGray = new bool[4];
    public enum state{Ready,Anticipation,Using,InCooldown};
    public bool isSecondTap;
    private string skillName;
    /// <summary>
    /// Indexed by slot and not allocated here, so it must be assigned before UseSkill, ResetSkills
    /// or CheckDoubleTap run.
    /// </summary>
    public SkillController.state[] skillState;

    private GameObject newSkillLevel;
    private Skill tmpSkill;
    private AttributesController attributes;
    private SimpleSprite[] skillIcons;

    /// <summary>
    /// Clears references for the four slots; skillIcons comes from Awake.
    /// </summary>
    void OnDestroy(){
        cancelIcon.Clear();
        for (int i=0;i<4;i++)
        {
            skill[i] = null;
            skillIcons[i] = null;
        }
    }

    void Awake() {
        skillIcons = new SimpleSprite[4];
        // Every hero's controller points at the same four scene icons and cancel buttons, so a
        // missing slot object throws here.
        skillIcons[0] = GameObject.Find("Skill01Slot").transform.FindChild("Icon").GetComponent<SimpleSprite>();
        skillIcons[1] = GameObject.Find("Skill02Slot").transform.FindChild("Icon").GetComponent<SimpleSprite>();
        skillIcons[2] = GameObject.Find("Skill03Slot").transform.FindChild("Icon").GetComponent<SimpleSprite>();
        skillIcons[3] = GameObject.Find("Skill04Slot").transform.FindChild("Icon").GetComponent<SimpleSprite>();

        attributes = (AttributesController)gameObject.GetComponent("AttributesController");
        cancelIcon.Add(GameObject.Find("Skill01Slot/Cancel"));
        cancelIcon.Add(GameObject.Find("Skill02Slot/Cancel"));
        cancelIcon.Add(GameObject.Find("Skill03Slot/Cancel"));
        cancelIcon.Add(GameObject.Find("Skill04Slot/Cancel"));

        foreach(GameObject cancel in cancelIcon){
            cancel.SetActive(true);
        }

        normalIcons = Constants.UV_SKILL_ICONS;
        grayIcons = Constants.UV_SKILL_ICONS_SEPIA;
    }

    public void StartSkillController() {
        for (int i = 0; i < skillLevels.Length; i++) {
            int j;

            // Locked slots (level 0 or below) still get an instance, set to level index 0; level 3
            // becomes indexLevel 2 and level 0 becomes 0.
            if (skillLevels[i] <= 0) {
                j = 1;
            }
            else {
                j = skillLevels[i];
            }

            // Each prefab is spawned at x 5000, then the slot is repointed to the object carrying
            // the Skill component, which may be a child of the spawned root, and the hero is
            // attached to it.
            skill[i] = (GameObject) Object.Instantiate(skill[i], new Vector3(5000f,0f,0f), Quaternion.identity);
            Skill skillScript =  skill[i].transform.GetComponentInChildren<Skill>();
            skillScript.indexLevel = j - 1;
            skill[i] = skillScript.gameObject;
            
            skill[i].GetComponent<Skill>().hero = gameObject;
            if(i == 3){
                maxSkillLevels[i] = 6;
            }
            else{
                maxSkillLevels[i] = 8;
            }
        }

    }

    public void UpdateSkillController() {
        for (int i = 0; i < skillLevels.Length; i++) {
            // Only valid after StartSkillController, as it re-reads the Skill from the spawned
            // objects; icons are reset to the normal UV rects on the hero's icon material.
            Skill skillScript = skill[i].transform.GetComponentInChildren<Skill>();
            skill[i] = skillScript.gameObject;

            skillIcons[i].SetMaterial(attributes.heroStats.heroIconsMaterial);
            skillIcons[i].SetPixelDimensions(new Vector2(normalIcons[i].width, normalIcons[i].height));
            skillIcons[i].SetLowerLeftPixel(new Vector2(normalIcons[i].x, normalIcons[i].y));

            if(i == 3){
                maxSkillLevels[i] = 6;
            }
            else{
                maxSkillLevels[i] = 8;
            }
            
        }
    }

    /// <summary>
    /// Needs a skill point. Slot 3 also needs hero level at least 5 * (skill level + 1) and skill
    /// level below 6: level 0 needs hero level 5, level 1 needs 10. Other slots need hero level at
    /// least 2 * skill level + 1 and skill level below 8: level 0 needs 1, level 3 needs 7.
    /// </summary>
    public bool CheckLevelUp(int skillIndex) {

        if(attributes.skillPoints <= 0){
            return false;
        }
        if(skillIndex == 3) {
            if (attributes.levelCurrent >= (5 * ((float)skillLevels[skillIndex] + 1)) && skillLevels[skillIndex] < 6 && attributes.skillPoints>0) {
                return true;
            }
        }
        else if (attributes.levelCurrent >= 2 * ((float)skillLevels[skillIndex])+1 && skillLevels[skillIndex] < 8 && attributes.skillPoints > 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same test as CheckLevelUp; when it passes, spends one point, raises the level
    /// and keeps the Skill's indexLevel at level - 1. The remaining-points message shows only for
    /// the player while points are left.
    /// </summary>
    public void LevelUpSkill(int skillIndex) {

        if(attributes.skillPoints <= 0){
            return;
        }

        if(skillIndex == 3) {
            if (attributes.levelCurrent >= (5 * ((float)skillLevels[skillIndex] + 1)) && skillLevels[skillIndex] < 6 && attributes.skillPoints>0) {
                attributes.skillPoints--;
                if(attributes.isPlayer && attributes.skillPoints > 0)
                    SceneInitializer.instance.ShowMessage(attributes.skillPoints + Strings.EVENT_FEEDBACK_INCREASE_SKILL_LEVEL);

                skillLevels[skillIndex]++;
                skill[skillIndex].GetComponent<Skill>().indexLevel = skillLevels[skillIndex] - 1;

                // Moves the ultimate threshold up by the same five levels the slot 3 test uses.
                attributes.nextUltimateSkill += 5;
            }
        }
        else if (attributes.levelCurrent >= 2 * ((float)skillLevels[skillIndex])+1 && skillLevels[skillIndex] < 8 && attributes.skillPoints > 0) {

             attributes.skillPoints--;
            if(attributes.isPlayer && attributes.skillPoints > 0)
                SceneInitializer.instance.ShowMessage(attributes.skillPoints + Strings.EVENT_FEEDBACK_INCREASE_SKILL_LEVEL);
            skillLevels[skillIndex]++;
            skill[skillIndex].GetComponent<Skill>().indexLevel = skillLevels[skillIndex] - 1;
        }
    }

    private void CheckDoubleTap(){
        for (int index = 0; index < 4; index++)
        {
            // Sets the flag when any slot is in Anticipation; it is never cleared here.
            if (skillState [index] == SkillController.state.Anticipation) {
                isSecondTap=true;                
            }
        }
    }

    /// <summary>
    /// Only slots that are in use or in anticipation and whose resetSkill flag is set are reset.
    /// </summary>
    public void ResetSkills(){
        for (int index = 0; index < 4; index++)
        {
            if (skillState [index] == SkillController.state.Using || skillState [index] == SkillController.state.Anticipation) {
                if(attributes.resetSkill[index])
                    skill[index].SendMessage("ResetScript");
            }
        }
    }
    
    public void StartMe(){
        // The message goes to each skill object's parent and all of its children.
        foreach (GameObject s in skill)
            s.transform.parent.BroadcastMessage("StartMe",SendMessageOptions.DontRequireReceiver);
    }

     public void UseSkill(int index) {
     
        // Only a Ready slot with level above 0 proceeds, and not while the behavior state is Dead,
        // Zero HP, Stun or Skill, or while skills are disabled.
        if(skillState[index] != state.Ready)
            return;
        if(skillLevels[index]<=0)
            return;
        if(   attributes.behavior.ActiveStateName == "Dead" ||attributes.behavior.ActiveStateName == "Zero HP" || attributes.behavior.ActiveStateName == "Stun") {
            return;
        }
        if(skillState[index] == state.InCooldown || skillState[index]==state.Using){
            return;
        }
        if(attributes.disableSkills) {
            return;
        }
     
        try{
            if (skillState[index] == state.Ready && attributes.behavior.ActiveStateName != SKILL) {
                KeyValuePair<GameObject, int> keyValue = new KeyValuePair<GameObject, int>(gameObject, index);
                // Non-player heroes reset the skill script and enter Anticipation before the call;
                // for the player this method leaves the state unchanged.
                if(!attributes.isPlayer){
                    skill[index].GetComponentInChildren<Skill>().ResetScriptz();
                    skillState[index] = state.Anticipation;
                }
                skill[index].GetComponent<Skill>().UseSkill(keyValue);
            }
            
        }catch(System.Exception e){
            // Failures are logged with the hero name, the slot, and the hero's behavior and FSM,
            // and are not rethrown.
            Debug.Log("ERRO OLHAR AQUI"+ attributes.gameObject.name + index+"     "+e);
            Debug.Log(attributes.behavior);
            Debug.Log(attributes.behavior.Fsm);
        }
    }

    
    public void Grayscale(int index, bool setGray)
    {
        inGray[index] = setGray;
        if (!attributes.isPlayer)
            return;

        // Swaps only the UV rect on the shared material; both rect sets come from Constants in
        // Awake.
        if (setGray) {
            skillIcons[index].SetPixelDimensions(new Vector2(grayIcons[index].width, grayIcons[index].height));
            skillIcons[index].SetLowerLeftPixel(new Vector2(grayIcons[index].x, grayIcons[index].y));
        }
        else {
            skillIcons[index].SetPixelDimensions(new Vector2(normalIcons[index].width, normalIcons[index].height));
            skillIcons[index].SetLowerLeftPixel(new Vector2(normalIcons[index].x, normalIcons[index].y));
        }
    }

    /// <summary>
    /// Hides the cancel buttons by disabling their renderers, leaving the objects active as Awake
    /// set them.
    /// </summary>
    public void ForceHideCancel(){
        foreach(GameObject c in cancelIcon){
            c.renderer.enabled = false;
        }
    }
}
