using UnityEngine;

// Drags its object with the mouse (the gallery picture) while _ShouldMouseMove
public class MoveWithMouse : MonoBehaviour
{
    public bool _ShouldMouseMove = true;
    private Vector3 _lastMousePosition;

    void OnEnable()
    {
        _ShouldMouseMove = true;
    }

    void Update()
    {
        Vector3 mouse = Input.mousePosition;
        if( _ShouldMouseMove && Input.GetMouseButton( 0 ) && !Input.GetMouseButtonDown( 0 ) )
        {
            transform.position += mouse - _lastMousePosition;
        }
        _lastMousePosition = mouse;
    }
}
