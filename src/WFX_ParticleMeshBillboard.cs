/*
 * Declares a mesh, two vertex arrays and a particle system reference only.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour {
	private Mesh mesh;

	private Vector3[] vertices;
	private Vector3[] rvertices;

	public ParticleSystem part;
}
