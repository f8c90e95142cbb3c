/*
 * Each frame it gathers SkillBasic components on this object and its children, fires them when Q
 * is pressed, and copies each one's name and cooldown to the skill box UI. It also sends the
 * number of BuffKnight children as a multiplier. With several skills, each one overwrites the UI
 * in turn, so the last one in the list is what shows.
 */
using UnityEngine;

public class PlayerSkillController : MonoBehaviour
{
	private GameControllerScript controllerScript;
	GameObject skillBox;
	SkillBoxScript skillBoxScript;
	// Use this for initialization
	void Start()
	{
		InitialAddress();
	}


	public void InitialAddress(){





		controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();


		skillBox = controllerScript.skillBox;
		skillBoxScript = skillBox.GetComponent<SkillBoxScript>();
	}

	// Update is called once per frame
	void Update()
	{
		UseSkill();

	}

	void UseSkill()
	{
		var comps = GetComponentsInChildren<SkillBasic>();
	


		// The switch has only a default branch, so the count is always passed on, including 0.
		var knightBase = GetComponentsInChildren<BuffKnight>().Length;

		switch (knightBase)
		{


			default:
				skillBoxScript.UpdateSkillMulti(knightBase);
				break;
		}



		



		foreach (var item in comps)
		{
			if (Input.GetKeyDown(KeyCode.Q))
			{
				item.UseSkill(true);
			}





			//指定到ui
			skillBoxScript.UpdateSkillName(item.skillName);
			skillBoxScript.UpdateMaxSkillCd(item.cd);
			// tickCD counts down from cd to 0, so this shows time since the skill was last used;
			// for example, cd 10 and tickCD 4 shows 6.
			skillBoxScript.UpdateSkillCd(item.cd - item.tickCD);
		}
	}

	/// <summary>
	/// 缩短技能冷却时间。
	/// </summary>
	/// <param name="charge"></param>
	public void ChargeSkill(int charge)
	{
		var comps = GetComponentsInChildren<SkillBasic>();

		foreach (var item in comps)
		{
			// Lowers the remaining cooldown. Values pushed below zero are reset to 0 by
			// SkillBasic.CoolDown on its next update.
			item.tickCD -= charge;
		}
	}



}
