/*
 * On click, takes a "DisappearEffect" object from the injected pool and moves it to this object's
 * position. The static method spawns the same effect at any given world position.
 */
using Zenject;
using UnityEngine;

public class DisappearEffectComponent : MonoBehaviour, IClickEventHandler
{
    [Inject]
    private ObjectPool objPool;

    public void OnClick()
    {
        GenerateDisappearEffect(this.transform.position, objPool);
    }

    public static void GenerateDisappearEffect(Vector3 _worldPos, ObjectPool _objectPool) {
        var effectGO = _objectPool.GetObjectForType("DisappearEffect");
        effectGO.transform.position = _worldPos;
    } 
}
