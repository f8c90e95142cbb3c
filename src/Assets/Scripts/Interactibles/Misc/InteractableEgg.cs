/*
 * A breakable egg. The first E press hides the shell, shows the debris, spawns a random prefab
 * from the controller's itemListWhite and launches it upward. The egg is destroyed after
 * debrisDuration.
 */
using System.Collections;
using UnityEngine;

public class InteractableEgg : InteractableBasic
{
    public GameObject debris;
    public GameObject entity;
    public float treasureShootSpeed;
    public float debrisDuration;

    private bool isOpened;

    #region Interactions

    public override void OnStart()
    {
        base.OnStart();

        isOpened = false;
    }

    public override void InteractE()
    {
        if (isOpened) return;
        // Set before anything else, so repeat presses during the debris delay do nothing.
        isOpened = true;

        base.InteractE();

        GameObject[] whitelists = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>().itemListWhite;
        GameObject randItem = whitelists[Random.Range(0, whitelists.Length)];

        Destroy(GetComponent<Rigidbody>());

        entity.SetActive(false);
        debris.SetActive(true);

        GameObject makedItem = Instantiate(randItem, transform.position, Quaternion.Euler(Vector3.zero));

        Rigidbody itemRB = makedItem.GetComponent<Rigidbody>();
        if (itemRB)
        {
            // The direction is straight up, tilted by up to 0.2 on x and y, with z at 0. Offsets
            // 0.1 and -0.2 give (0.1, 0.8, 0), which normalizes to about (0.12, 0.99, 0) and is
            // then scaled by treasureShootSpeed.
            itemRB.velocity = Vector3.Normalize(Vector3.up + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f))) * treasureShootSpeed;
        }

        StartCoroutine(DebrisCoro());
    }

    private IEnumerator DebrisCoro()
    {
        yield return new WaitForSeconds(debrisDuration);

        Destroy(gameObject);
    }

    #endregion
}
