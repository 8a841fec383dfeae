/*
 * Reloads the Game scene when an object named Player enters this trigger, which restarts the
 * level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpikeTrigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name == "Player")
        {
            Debug.Log("you died");
            SceneManager.LoadScene("Game");
        }
    }
}
