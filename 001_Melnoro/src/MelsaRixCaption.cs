/*
 * Creates one shared caption GUI layer on first Create call, using a 200-unit default left margin.
 */
using UnityEngine;

public class MelsaRixCaption : PosUiCaption
{
	public static MelsaRixCaption Create()
	{
		if( caption == null )
		{
			caption = PosGuiLayers.CreateGUILayer<MelsaRixCaption>( "Rue Caption" );
		}
		return( caption );
	}

	public override float GetDefaultLeftMargin()
	{
		return( 200f );
	}

	private static MelsaRixCaption caption;
}
