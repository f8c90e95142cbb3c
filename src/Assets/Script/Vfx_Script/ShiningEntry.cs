/*
 * Animates fragments drawn into this object's centre. Start spawns fragCount child fragments at
 * the centre. Each Update moves every fragment inward by absorbSpeed per second and shades it from
 * black at the centre to full colour at fragRadius. Once a fragment would reach the centre, it is
 * thrown back out in a random direction at a random distance.
 */
using UnityEngine;

public class ShiningEntry : MonoBehaviour
{
    public GameObject frag;
    public int fragCount;
    public float fragRadius;
    public float absorbSpeed;
    private GameObject[] currentFrags;

    // Start is called before the first frame update
    void Start()
    {
        currentFrags = new GameObject[fragCount];
        for (int i = 0; i < fragCount; i++)
        {
            var temp = Instantiate(frag, transform.position, transform.rotation);
            temp.transform.SetParent(transform);
            temp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            currentFrags[i] = temp;
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var item in currentFrags)
        {
            var distance = item.transform.localPosition;
            var rend = item.GetComponent<Renderer>();
            // Colour scales with distance over fragRadius, so at half the radius the green and
            // blue channels are half their full values.
            rend.material.color = new Color(0.0f, (218.0f / 255) * distance.magnitude / fragRadius, 1.0f * distance.magnitude / fragRadius, 1.0f);
            // All fragments start at distance zero, so the first Update scatters them.
            if (distance.magnitude > absorbSpeed * Time.deltaTime)
            {
                item.transform.localPosition = distance.normalized * (distance.magnitude - absorbSpeed * Time.deltaTime);
            }
            else
            {
                rend.material.color = new Color(0.0f, (218.0f / 255), 1.0f, 1.0f);
                item.transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
                item.transform.localPosition = item.transform.forward * Random.Range(0.0f, 1.0f) * fragRadius;
            }
        }
    }
}
