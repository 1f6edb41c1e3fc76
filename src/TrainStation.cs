using UnityEngine;

/// <summary>
/// Station marker; its handlers are empty.
/// </summary>
public class TrainStation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
    }

    void OnTriggerEnter(Collider other)
    {
    }
}
