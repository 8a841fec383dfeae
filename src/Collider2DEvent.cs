using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires its UnityEvent when a collision begins with a collider whose name exactly equals
/// otherColliderName.
/// </summary>
public class Collider2DEvent : MonoBehaviour {
    public string otherColliderName;
    public UnityEvent unityEvent; 
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.name == otherColliderName)
        {
            unityEvent?.Invoke();
        }
    }
}
