using UnityEngine;

namespace Ferr {
	public interface IBlendPaintable {
		bool OverridePainting {
			get;
		}
		
		/// <summary>
		/// Each call applies one brush hit with the given size, strength and colour.
		/// </summary>
		void OnPaint( Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor );
		bool OnSetPaintObject();
		void OnBeginPaint(); // Those two are for the undo functions, this should be used to save or restore shit.
		void OnEndPaint();
	}
}
