/*
 * Turns pointer presses and drags on an on-screen stick into values in InputAxisWrapper. A
 * Movement stick measures the drag from the point where the press began, clamps it to radius and
 * writes a vector of length at most 1 to Horizontal and Vertical. A View stick writes the raw
 * offset in pixels to MouseX and MouseY. Each press sets LeftTouch or RightTouch and each release
 * clears it. A Movement stick also shows its knob and base images only while touched. Subscribers
 * receive Coordinates through the start and move events and are told when a drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler,IPointerUpHandler
{

    public enum _ControllerType { Movement, View };
    public _ControllerType ControllerType = _ControllerType.Movement;
    public bool ShowPointer = false;

    private RectTransform _touchZone;

    /// <summary>
    /// Init sets this to one, so the scaling in GetJoystickOffset leaves positions unchanged.
    /// </summary>
    private Vector2 _resolutionCorrection;

    private Vector2 Touch_Position;
    private Vector2 JoystickLocalPosition = Vector2.zero;
    public RectTransform Pointer;
    public RectTransform Joystick_Image;

    public float radius = 40f;
    public event Action<Joystick, Vector2> OnStartJoystickMovement;
    public event Action<Joystick, Vector2> OnJoystickMovement;
    public event Action<Joystick> OnEndJoystickMovement;

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        OnPointerDown(eventData);
    }
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        OnDrag(eventData);
    }
   

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        OnEndDrag();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        OnPointerUp();
    }

    public Vector2 Coordinates
    {
        get
        {
            // Inside the circle the offset is divided by radius, and outside it is normalised.
            // With radius 40, an offset of (20, 0) gives (0.5, 0) and (80, 0) gives (1, 0).
            if (ControllerType == _ControllerType.Movement)
            {
                if (JoystickLocalPosition.sqrMagnitude < radius * radius)
                {
                    return JoystickLocalPosition / radius;
                }
                else
                {
                    return JoystickLocalPosition.normalized;
                }
            }
            else if (ControllerType == _ControllerType.View)
            {
                // View sticks pass the offset through unscaled.
                return JoystickLocalPosition;
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        _touchZone = GetComponent<RectTransform>();
        _touchZone.pivot = Vector2.one * 0.5f;
        _resolutionCorrection = Vector2.one;
    }

    private void OnPointerDown(PointerEventData eventData)
    {
        // A Movement stick ignores the press unless DisableKeyboardInput is set. The same guard
        // sits in the drag, end-drag and up handlers, so a Movement stick's state never changes
        // halfway. View sticks always respond.
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        // The OR only ever sets the flag for this stick's own kind and leaves any other stick's
        // flag as it was.
        InputAxisWrapper.LeftTouch |= ControllerType == _ControllerType.Movement;
        InputAxisWrapper.RightTouch |= ControllerType == _ControllerType.View;

        // The press point becomes the stick's centre, and every later drag is measured from it.
        Touch_Position = new Vector2(eventData.position.x, eventData.position.y);

        if(ShowPointer)
            Joystick_Image.position = Touch_Position;

        // At press the offset comes out zero, because the same position was just stored as the
        // centre.
        JoystickLocalPosition = GetJoystickOffset(eventData);

        if (OnStartJoystickMovement != null)
        {
            OnStartJoystickMovement(this, Coordinates);
        }
            UpdateAxis();
            UpdatePointer();
        
    }

    private void OnDrag(PointerEventData eventData)
    {
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        JoystickLocalPosition = GetJoystickOffset(eventData);

        if (OnJoystickMovement != null)
        {
            OnJoystickMovement(this, Coordinates);
        }

            UpdateAxis();
            UpdatePointer();
        
    }

    private void OnEndDrag()
    {
        // Ending a drag does not zero the offset; OnPointerUp does that.
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        if (OnEndJoystickMovement != null)
        {
            OnEndJoystickMovement(this);
        }

            UpdateAxis();
            UpdatePointer();
    }

    private void OnPointerUp()
    {
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        // ANDing with the negated check clears only this stick's own flag.
        InputAxisWrapper.LeftTouch &= !(ControllerType == _ControllerType.Movement);
        InputAxisWrapper.RightTouch &= !(ControllerType == _ControllerType.View);

        // A zero offset sends zero axes through UpdateAxis. Together with the cleared LeftTouch,
        // it lets UpdatePointer hide the Movement images.
        JoystickLocalPosition = Vector2.zero;

            UpdateAxis();
            UpdatePointer();
    }

    private void UpdateAxis()
    {
        if (ControllerType == _ControllerType.Movement)
        {
            InputAxisWrapper.Horizontal = Coordinates.x;
            InputAxisWrapper.Vertical =  Coordinates.y;
        }

        if (ControllerType == _ControllerType.View)
        {
            InputAxisWrapper.MouseX = Coordinates.x;
            InputAxisWrapper.MouseY =  Coordinates.y;
        }
    }

    private void UpdatePointer()
    {
        if (ControllerType == _ControllerType.Movement)
        {
            if((JoystickLocalPosition == Vector2.zero) && !InputAxisWrapper.LeftTouch)
            {
                Pointer.gameObject.SetActive(false);
                Joystick_Image.gameObject.SetActive(false);
            }
            else
            {
                if(!Joystick_Image.gameObject.activeSelf)
                    Joystick_Image.gameObject.SetActive(true);
                if(!Pointer.gameObject.activeSelf)
                    Pointer.gameObject.SetActive(true);

                // The knob sits at Coordinates times half the base image's height, so full
                // deflection reaches the image edge. With height 100, Coordinates of (0.5, 0) put
                // it at (25, 0).
                Pointer.anchoredPosition = Coordinates * Joystick_Image.rect.height / 2f;
            }

        }
    }

    private Vector2 GetJoystickOffset(PointerEventData eventData)
    {
        Vector2 pointerPosition = new Vector2(eventData.position.x * _resolutionCorrection.x, eventData.position.y * _resolutionCorrection.y);
        Vector2 pointerDelta = pointerPosition - Touch_Position;
        Vector2 clampedDelta = new Vector2(pointerDelta.x,pointerDelta.y);
        // Only Movement offsets are clamped, so View offsets can be of any length.
        if (clampedDelta.sqrMagnitude > radius * radius && ControllerType == _ControllerType.Movement)
        {
            clampedDelta = clampedDelta.normalized * radius;
        }
        // The method also stores the offset and pushes the axes itself. Its callers store the
        // returned value again and call UpdateAxis once more after raising their events.
        JoystickLocalPosition = clampedDelta;
        
        UpdateAxis();
        return clampedDelta;
    }
}
