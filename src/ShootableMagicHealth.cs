using UnityEngine;

/// <summary>
/// Destroyed after enough collisions or trigger entries: each one takes 0.1, so health 1 lasts
/// about 10 hits.
/// </summary>
public class ShootableMagicHealth : MonoBehaviour {

    public float health;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (health <= 0)
        {
            Destroy(gameObject);
        }

	
	}

    void OnCollisionEnter(Collision c)
    {
        health -= 0.1f;
    }
    void OnTriggerEnter(Collider t)
    {
        health -= 0.1f;
    }
}
