using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Representation of a chunk of the track that would spawn something in it
    /// </summary>
    public class LevelBlock : MonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        private float length = 50f;

        public float BlockLength
        {
            get { return length; }
        }

        /// <summary>
        /// Measures the block's length along world z from every child mesh. The length is later
        /// used as the spacing between blocks.
        /// </summary>
        public void CalcBounds()
        {
            // There has to be a better way of doing this, but Unity have made
            // mesh bounds protected for the mesh collider and it only updates the bounds
            // when the mesh is renderered or when setting. Not at initialise. 
            // Maybe there is a much better way of doing this for local scale.
            var meshFilters = GetComponentsInChildren<MeshFilter>();
            // Starting from the opposite extremes lets the first mesh set both limits; with no
            // meshes the length comes out far from a usable value.
            float zMin = float.MaxValue;
            float zMax = float.MinValue;
            for (int i = 0; i < meshFilters.Length; i++)
            {
                var mesh = meshFilters[i];
                var bounds = mesh.sharedMesh.bounds;
                var minZ = mesh.transform.TransformPoint(bounds.min);
                var maxZ = mesh.transform.TransformPoint(bounds.max);
                // Both corners are compared because a rotated or mirrored transform can swap which
                // corner has the smaller z.
                zMin = Mathf.Min(zMin, Mathf.Min(minZ.z, maxZ.z));
                zMax = Mathf.Max(zMax, Mathf.Max(minZ.z, maxZ.z));
            }

            length = zMax - zMin;
        }
    }
}
