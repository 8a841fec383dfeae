/*
 * Moves a 2D body upward each physics step at the MoveUpSpeed setting, then invokes CheckIfPool if
 * one has been assigned from outside.
 */
using UnityEngine;
using Zenject;

public class MoveUp : MonoBehaviour {

    private Rigidbody2D rigid;
    public System.Action CheckIfPool { private get; set; }
    [Inject]
    private GameConfigMgr gameConfigMgr;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        rigid.MovePosition(rigid.position + new Vector2(0, Time.deltaTime * gameConfigMgr.GetSettingValue<float>("MoveUpSpeed")));
        CheckIfPool?.Invoke();
    }
}
