/*
 * When a collider named 羊头 hits this light, it plays its disappear effect and then runs its
 * ClickAndDeactive click handler.
 */
using UnityEngine;

public class PrologueSmallSheepLight : MonoBehaviour
{
     private void OnCollisionEnter2D(Collision2D collision)
     {
         if(collision.collider.name == "羊头" )
         {
            ClickAndDeactive cad = GetComponent<ClickAndDeactive>();
            GetComponent<DisappearEffectComponent>().OnClick();
            cad.OnClick();
         }
     }
}
