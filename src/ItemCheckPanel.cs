using UnityEngine;

// A row of check marks; ticking shows the first n of them
public class ItemCheckPanel : MonoBehaviour
{
    public GameObject[] _Checks;

    public void Reset()
    {
        CheckItem( 0 );
    }

    public void CheckItem( int count )
    {
        if( _Checks == null )
        {
            return;
        }
        for( int i = 0; i < _Checks.Length; i++ )
        {
            _Checks[i].SetActive( i < count );
        }
    }
}
