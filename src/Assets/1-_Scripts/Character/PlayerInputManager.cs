using UnityEngine;

public class PlayerInputManager : MonoBehaviour
{
    UnitStatsManager statsManager;
    // Start is called before the first frame update
    void Start()
    {
        statsManager = GetComponent<UnitStatsManager>();
    }

    // Update is called once per frame
    void Update()
    {
        //other key states
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }



    }

    /// <summary>
    /// True only on the frame the key goes down, so a held key reports once until it is released
    /// and pressed again.
    /// </summary>
    public bool GetInput(KeyCode key)
    {
        if (Input.GetKeyDown(key))
        {
            return (true);
        }
        return (false);
    }
    
    /// <summary>
    /// True on every frame the key is down, including the first, so it overlaps GetInput on the
    /// press frame.
    /// </summary>
    public bool GetHoldingKey(KeyCode key)
    {
        if (Input.GetKey(key))
        {
            return (true);
        }
        return (false);
    }
}
