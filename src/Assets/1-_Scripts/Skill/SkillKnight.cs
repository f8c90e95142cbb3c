/*
 * Each time the skill fires, it instantiates the buffKnight prefab as a child of this object.
 */
using UnityEngine;

/// <summary>
/// 在角色身上生成骑士。
/// </summary>
public class SkillKnight : SkillBasic
{

    public GameObject buffKnight;

    public override void Skill()
    {
        base.Skill();
        var knight = Instantiate(buffKnight);
        knight.transform.SetParent(transform);
    }
}
