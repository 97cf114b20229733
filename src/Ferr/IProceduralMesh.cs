using UnityEngine;

namespace Ferr {
	/// <summary>
	/// This interface allows other scripts to build a mesh automatically after a Splinemesh build.
	/// </summary>
	public interface IProceduralMesh {
		/// <summary>
		/// Both members are get-only, so callers can read the built mesh but not replace it.
		/// </summary>
		Mesh MeshData {
			get;
		}
		
		MeshFilter MeshFilter {
			get;
		}
		
		/// <summary>
		/// This will cause the mesh to be rebuilt.
		/// </summary>
		void Build( bool aFullBuild );
	}
}
