using UnityEngine;
using UnityEngine.Rendering;

public class ShiningLight : MonoBehaviour
{
	public Vector2 lightRange;
	public Vector2 radiusRange;

	Light shiningLight;
	
	// Use this for initialization
	void Start ()
	{
		shiningLight = gameObject.GetComponent<Light>();	
	}
	
	// Update is called once per frame
	void Update ()
	{
		float l = Random.Range(lightRange.x, lightRange.y);
		float r = Random.Range(radiusRange.x, radiusRange.y);
		shiningLight.intensity = l;
		shiningLight.range = r;
	}
}
