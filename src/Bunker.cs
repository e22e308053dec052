using UnityEngine;
/// <summary>
/// Empty component with no behaviour; it only marks an object.
/// </summary>
public class Bunker : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
