/*
 * A paid slot machine. A successful grab starts OpenLottery, which spins the eggs' rigidbodies for
 * crankDuration, shows the shoot lights for loadDuration, then fires a random prefab from rewards
 * out of eggShootObj. isWorking allows one run at a time. isGrabbed is never set here, so the
 * machine can be used again.
 */
using System.Collections;
using UnityEngine;

public class InteractableLottery : InteractableGrabbing
{
    public GameObject eggs;
    public GameObject workingLights;
    public GameObject shootLights;
    public float eggCrankySpeed;
    public float crankDuration;
    public float loadDuration;
    public GameObject eggShootObj;
    public float eggShootSpeed;
    public GameObject[] rewards;

    private bool isWorking;

    #region Interactions

    public override void OnStart()
    {
        base.OnStart();

        isWorking = false;
    }

    public override void OnGrab()
    {
        base.OnGrab();

        if (!isWorking)
        {
            StartCoroutine(OpenLottery());
            isWorking = true;
        }
        else
        {
            // A press while the machine runs calls BlueIncome with priceBlue, the amount InteractE
            // charged through BlueCost when shopping.
            statsManager.BlueIncome(priceBlue);
        }
    }

    private IEnumerator OpenLottery()
    {
        workingLights.SetActive(true);

        float timeLeft = crankDuration;

        while (timeLeft > 0)
        {
            Rigidbody[] rbs = eggs.GetComponentsInChildren<Rigidbody>();
            foreach (var item in rbs)
            {
                Vector3 moveDirect = Vector3.Normalize(item.velocity);

                // Keeps each egg's direction but forces its speed; an egg at rest normalizes to
                // zero and stays still. With crankDuration 2 and fixedDeltaTime 0.02, the loop
                // runs about 100 physics steps.
                item.velocity = moveDirect * eggCrankySpeed;
            }

            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        workingLights.SetActive(false);
        shootLights.SetActive(true);

        yield return new WaitForSeconds(loadDuration);

        shootLights.SetActive(false);

        GameObject randEgg = rewards[Random.Range(0, rewards.Length)];
        GameObject instantEgg = Instantiate(randEgg, eggShootObj.transform.position, eggShootObj.transform.rotation);
        Rigidbody instantRB = instantEgg.GetComponent<Rigidbody>();
        // Each rewards prefab needs a Rigidbody for this launch.
        instantRB.velocity = eggShootObj.transform.forward * eggShootSpeed;

        isWorking = false;
    }

    #endregion
}
