/*
 * A component that carries a GameStateEnum tag, which is read when scene objects are destroyed.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class GameState : MonoBehaviour
{
    public GameStateEnum State { set; get; }
}
