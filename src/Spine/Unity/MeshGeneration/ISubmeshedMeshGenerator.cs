/*
 * Works in two steps: turn a skeleton into a submeshed instruction, then build mesh and materials
 * from it, with a list of separator slots.
 */
using System.Collections.Generic;
namespace Spine.Unity.MeshGeneration {
	public interface ISubmeshedMeshGenerator {
		SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
		MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);
		List<Slot> Separators { get; }
	}
}
