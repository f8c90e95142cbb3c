/*
 * Tracks integer hit points for an object. Hurt applies randomised damage, Heal adds points capped
 * at the starting value, and both refresh an HpBarManager on the same object when there is one.
 * When hp reaches zero or below, Scratch hides the main entity, removes the bar, turns off
 * colliders and any NavMeshObstacle and shows the fragment. The tag then becomes Dead, and Update
 * counts lifeTime up to debrisTime and destroys the object. A negative amount sends each method to
 * the other.
 */
using UnityEngine;

public class HpManager : MonoBehaviour
{
    public int hp;
    public GameObject orgEntity;
    public GameObject fragment;
    public float debrisTime;

    /// <summary>
    /// Stays -1 while alive, which stops the count; it is set to 0 at death to start the debris
    /// timer.
    /// </summary>
    private float lifeTime;
    /// <summary>
    /// Taken from the inspector hp at Start and used as the heal cap and the bar's denominator.
    /// </summary>
    private int maxHp;

    public void Hurt(int damage, Vector3 hitPos)
    {
        if (damage < 0)
        {
            Heal(-damage, hitPos);
            return;
        }

        // Scales by a random factor in [0.8, 1.2] and cuts toward zero, so 10 damage lands at
        // about 8 to 12.
        damage = (int) (Random.Range(0.8f, 1.2f) * damage);
        hp -= damage;
        if (hp <= 0)
        {
            Scratch();
            gameObject.tag = "Dead";
            lifeTime = 0;
        }

        UpdateHpBar();
        // The text shows the randomised amount, not the amount passed in.
        DamageText(damage, hitPos);
    }

    public void Heal(int healPoint, Vector3 hitPos)
    {
        // The recursion ends because the negated value is positive, so Hurt won't bounce back.
        if (healPoint < 0)
        {
            Hurt(-healPoint, hitPos);
            return;
        }

        hp += healPoint;
        if (hp > maxHp)
        {
            hp = maxHp;
        }

        UpdateHpBar();
    }

    private void DamageText(int damage, Vector3 hitPos)
    {
        //给伤害位置弄点随机化
        hitPos += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

        //伤害弹出
        Vector3 textPos = Camera.main.WorldToScreenPoint(hitPos);
        GameObject gameController = GameObject.FindWithTag("GameController");
        GameObject txGene = gameController.GetComponent<GameControllerScript>().damageText;
        Canvas ui = gameController.GetComponent<GameControllerScript>().ingameInterface;
        GameObject tx = Instantiate(txGene, textPos, Quaternion.Euler(Vector3.zero), ui.transform);
        DamageTextScript textScr = tx.GetComponent<DamageTextScript>();
        textScr.SetDamage(damage, UnitStatsManager.DamageType.hp, false);
        tx.GetComponent<WorldUI>().worldPos = hitPos;
    }

    private void UpdateHpBar()
    {
        HpBarManager hps = GetComponent<HpBarManager>();
        if (hps != null)
        {
            // The float cast stops integer division from rounding to 0; hp 30 of 40 gives 0.75.
            hps.UpdateBar(((float) hp) / maxHp);
        }
    }

    void Start()
    {
        lifeTime = -1;
        maxHp = hp;
    }

    // Update is called once per frame
    void Update()
    {
        // While alive, lifeTime stays -1, so the destroy test stays false for any debrisTime above
        // -1.
        if (lifeTime >= 0)
        {
            lifeTime += Time.deltaTime;
        }

        //销毁物体
        if (lifeTime >= debrisTime)
        {
            Destroy(gameObject);
        }
    }

    private void Scratch()
    {
        // Colliders and any NavMeshObstacle are turned off so the dead object no longer blocks
        // anything, and the fragment takes the entity's place.
        orgEntity.SetActive(false);

        HpBarManager hp = GetComponent<HpBarManager>();
        if (hp != null)
        {
            Destroy(hp.hpBar);
            hp.enabled = false;
        }

        // GetComponents reads only this object, not its children.
        var cols = GetComponents<Collider>();
        foreach (var item in cols)
        {
            item.enabled = false;
        }

        if (fragment != null)
        {
            fragment.SetActive(true);
        }

        var nav = gameObject.GetComponent<UnityEngine.AI.NavMeshObstacle>();
        if (nav)
        {
            nav.enabled = false;
        }
    }
}
