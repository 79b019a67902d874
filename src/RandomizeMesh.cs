/*
 * Displaces the vertices of this object's mesh around their original positions. It uses either
 * smooth Perlin noise that drifts over time or random offsets, and runs once on enable and then,
 * if animated, on every frame-th frame.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class RandomizeMesh : MonoBehaviour {

	public bool animated = false;
	public MeshFilter meshFilter;
	
	public float shift = 0.1f;
	private Mesh mesh;
	private Vector3[] vertices;
	private Vector3[] originalVertices;
	
	public bool byPerlinNoise = true;
	private Perlin noise;
	private float offset;
	public float speed =5 ;
	public int frame = 1;
	
	void OnEnable() {
		// A random offset for each instance keeps copies from moving in step.
		offset = Random.Range(0f,10f);
		if (meshFilter == null) {
			meshFilter = GetComponent<MeshFilter>();
		}
		
		// Reading mesh gives this renderer its own mesh copy. The original vertices are stored
		// only once, so each pass offsets from them rather than adding up.
		mesh = meshFilter.mesh;
		
		if (originalVertices == null) originalVertices = mesh.vertices;
		
		noise = new Perlin();
		
		shiftVertices();
	}
	
	void Update() {
		if (animated && Time.frameCount % frame == 0) {
			shiftVertices();
		}
	}
	
	void shiftVertices () {
		vertices = mesh.vertices;
		
		if (byPerlinNoise) {
			float tx = 0f; float ty = 0f; float tz = 0f;
    		for (int i=0; i < vertices.Length; i++) {
				Vector3 v = originalVertices[i];
				tx = Time.time * speed + 0.1365143f + offset; ty = Time.time * speed + 1.21688f + offset; tz = Time.time * speed + 2.5564f + offset;
				v.x += noise.Noise(tx + v.x,tx + v.y,tx + v.z) * shift;
				v.y += noise.Noise(ty + v.x,ty + v.y,ty + v.z) * shift;
				v.z += noise.Noise(tz + v.x,tz + v.y,tz + v.z) * shift;
                vertices[i] = v;
           }
		} else {
			for (int i=0; i < vertices.Length; i++) {
				Vector3 v = originalVertices[i];
				Vector3 n = v + Random.insideUnitSphere * shift;
				v.Set(n.x,n.y,n.z);
				vertices[i] = v;
			}
		}
		
		mesh.MarkDynamic();
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}
}
