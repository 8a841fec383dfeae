/*
 * Shows the state of one escalator direction button by swapping its sprite, driven by a shared
 * boolean where true means moving up. IsOn maps that boolean to this button's direction. Init must
 * supply the variable before Start, OnDisable or any press, because each of them reads it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;


public class S4P2EscalatorBtn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public bool isMovingUpBtn;
    public Sprite onPointerDownSprite;
    public Sprite onPointerUpSprite;
    public Sprite onEscalatorOn;

    private SpriteRenderer spriteRenderer;
    private IVariable<bool> movingUpVar;
    
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init(IVariable<bool> var)
    {
        movingUpVar = var;
        movingUpVar.RegValueChange(this, OnMoveUpValueChanged);
    }

    void Start()
    {
        if(IsOn)
        {
            spriteRenderer.sprite = onEscalatorOn;
        }
    }

    private void OnEnable() {
        // Registers again what OnDisable removed; the first enable comes before Init.
        if(movingUpVar != null)
        {
            movingUpVar.RegValueChange(this, OnMoveUpValueChanged);
        }
    }

    private void OnDisable() {
        movingUpVar.UnregValueChange(this);
    }

    /// <summary>
    /// True when the shared value matches this button's direction: an up button is on when the
    /// value is true, and a down button is on when it is false.
    /// </summary>
    private bool IsOn {
        get {
            if(isMovingUpBtn)
            {
                return movingUpVar.Value;
            }
            return !movingUpVar.Value;
        }
    }

    /// <summary>
    /// While the button is on, presses and releases change nothing, so the on sprite stays in
    /// place.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(!IsOn)
        {
            spriteRenderer.sprite = onPointerDownSprite;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(!IsOn)
        {
            spriteRenderer.sprite = onPointerUpSprite;
        }
    }
    /// <summary>
    /// Runs on each change of the shared value. A button that turns off goes back to the released
    /// sprite, not the pressed one.
    /// </summary>
    private void OnMoveUpValueChanged(string key, bool oldValue, bool newValue)
    {
        if(IsOn)
        {
            spriteRenderer.sprite = onEscalatorOn;
        }
        else
        {
            spriteRenderer.sprite = onPointerUpSprite;
        }
    }
}
