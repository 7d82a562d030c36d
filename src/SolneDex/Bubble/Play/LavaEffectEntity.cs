/*
 * A pooled lava splash drawn on a quad whose shader cross-fades between consecutive textures,
 * using a _T blend value and a second texture _Tex2. Init shows the first frame. PlayAnim waits
 * the start delay, blends through every texture pair over the configured duration, then waits the
 * drop delay and lets the physics body fall with a random sideways impulse and spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    [ExecuteInEditMode]
    public class LavaEffectEntity : EntityBase
    {
        /// <summary>
        /// 第一帧必须是落地时的图像，否则需要修改代码
        /// </summary>
        [SerializeField]
        private List<Texture2D> lavaTexList;

        [SerializeField]
        private Material _material;

        private int _timeName;
        private int _tex2Name;

        [SerializeField]
        private float _duration;

        /// <summary>
        /// 当前动画播放时间 
        /// </summary>
        private float _curAnimTime;

        [SerializeField]
        private float _torque;

        [SerializeField]
        private float _force;

        [SerializeField]
        private Rigidbody2D _phsicsBody;

        [SerializeField]
        private float _animStartDelay;

        [SerializeField]
        private float _dropDelay;
        [SerializeField]
        private MeshRenderer _meshRender;

        protected override void Awake()
        {
            base.Awake();
            if (lavaTexList.Count > 0)
            {
                SetupMesh();
            }
        }

        /// <summary>
        /// Builds a quad sized from the first texture at 100 pixels per unit, so a 200 by 100
        /// texture gives a 2 by 1 quad centred on the object. If the filter already has a mesh, the
        /// method returns early and does not assign the material either.
        /// </summary>
        private void SetupMesh()
        {
            var tex = lavaTexList[0];
            var width = tex.width / 100f;
            var height = tex.height / 100f;
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter.sharedMesh == null)
            {
                meshFilter.sharedMesh = new Mesh();
            }
            else
            {
                return;
            }

            var mesh = meshFilter.sharedMesh;
            Vector3[] vertices = new Vector3[4] {
                  new Vector3(-width / 2, -height / 2, 0),
                  new Vector3(-width / 2, height / 2, 0),
                  new Vector3(width / 2, height / 2, 0),
                  new Vector3(width / 2, -height / 2, 0),
             };
            int[] triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
            // The UV corners follow the vertex order, and the triangles 0-1-2 and 0-2-3 together
            // cover the quad.
            Vector2[] uv = new Vector2[4] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
            mesh.RecalculateNormals();

            _meshRender.material = _material;
        }

        public void Init()
        {
            DefaultRender();
            // Kinematic keeps the effect still until AnimCoroutine switches it to dynamic for the
            // drop.
            _phsicsBody.isKinematic = true;
        }

        private void DefaultRender()
        {
            _timeName = Shader.PropertyToID("_T");
            _tex2Name = Shader.PropertyToID("_Tex2");

            // This reads the first two textures, so the list needs at least two entries here.
            var defaultTex = lavaTexList[0];
            _meshRender.material.mainTexture = defaultTex;
            _meshRender.material.SetFloat(_timeName, 0f);
            _meshRender.material.SetTexture(_tex2Name, lavaTexList[1]);
        }

        public void PlayAnim()
        {
            if (lavaTexList.Count <= 1)
            {
                return;
            }
            StartCoroutine(AnimCoroutine(_animStartDelay));
        }

        private IEnumerator AnimCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            _curAnimTime = 0;
            // With n textures there are n-1 blends sharing the duration. For example, 4 textures
            // over 0.6 seconds give three blends of 0.2 seconds each.
            var perTextDuration = _duration / (lavaTexList.Count - 1);
            int index = 0;
            while (index < lavaTexList.Count - 1)
            {
                // The post-increment makes texA the entry at index and texB the next one. The loop
                // stops once the last texture has been the blend target.
                var texA = lavaTexList[index++];
                var texB = lavaTexList[index];
                _meshRender.material.SetTexture(_tex2Name, texB);
                _meshRender.material.mainTexture = texA;
                var curTexDuration = 0f;
                while (curTexDuration <= perTextDuration)
                {
                    curTexDuration += Time.deltaTime;
                    _curAnimTime += Time.deltaTime;
                    // t rises from near 0 each frame and can end slightly above 1, because the
                    // loop condition is checked before the last increment.
                    var t = curTexDuration / perTextDuration;
                    _meshRender.material.SetFloat(_timeName, t);
                    yield return null;
                }
            }

            yield return new WaitForSeconds(_dropDelay);
            _phsicsBody.isKinematic = false;

            // Random.Range with int bounds excludes the upper bound, so it returns -1 or 0.
            // Mathf.Sign maps 0 to 1, so dir is -1 or 1 and the push goes left or right.
            float dir = Mathf.Sign(UnityEngine.Random.Range(-1, 1));
            _phsicsBody.AddForce(new Vector2(_force * dir, 0f), ForceMode2D.Impulse);
            _phsicsBody.AddTorque(dir * _torque, ForceMode2D.Impulse);
        }
    }    
}
