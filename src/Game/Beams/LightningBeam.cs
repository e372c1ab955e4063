/*
 * Renders a jittering copy of another LineRenderer. Every frame it re-reads the source's points
 * and pushes each one by a random 2D offset.
 */
using UnityEngine;
using System;
namespace NEON.Game.Beams{
    public class LightningBeam : MonoBehaviour
    {
        public float magnitude = 1f;        
        LineRenderer lr;
        public LineRenderer SyncingLineRenderer;
        Vector3[] line;
        void Awake(){
            
            lr = this.GetOrAddComponent<LineRenderer>();
            lr.useWorldSpace = true;
            lr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lr.receiveShadows = false;
            lr.allowOcclusionWhenDynamic = false;
        }
        void OnEnable(){
            if(!SyncingLineRenderer) return;
            int count = SyncingLineRenderer.positionCount;
            line = new Vector3[count];
             
            SyncingLineRenderer.GetPositions(line);
            lr.SetPositions(line);
            lr.positionCount = count;
        }
        void Update(){
            // Does nothing until OnEnable has run with a source assigned and allocated the buffer.
            if(!SyncingLineRenderer || line == null) return;
            SyncingLineRenderer.GetPositions(line);
            for(int i = 0;i<line.Length;++i){
                // The offsets never build up across frames, because the points are re-read from
                // the source first. insideUnitCircle has length at most 1, so each point moves at
                // most magnitude units, in x and y only.
                line[i] += (Vector3)UnityEngine.Random.insideUnitCircle * magnitude;
            }
            lr.SetPositions(line);
        }
    }
}
