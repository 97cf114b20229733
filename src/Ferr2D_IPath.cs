using UnityEngine;

/*
 * This interface is common for all paths.
 * Splines, surfaces, edge maps, ect.
 */
public interface Ferr2D_IPath
{
	/* A full rebuild REQUIRES a clear step BEFORE the build step. */
	void Build( bool aFullRebuild );
}
