/// <summary>
/// Sets a control's sorting layer name, doing nothing when the control is null.
/// </summary>
public class Puppet2DHelper
{
    public static void SetSortingLayer( Puppet2D_GlobalControl control, string layerName )
    {
        if( control == null )
        {
            return;
        }
        control._SortingLayerName = layerName;
    }
}
