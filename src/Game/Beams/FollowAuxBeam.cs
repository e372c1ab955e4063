/*
 * Draws its own LineRenderer as a lagging copy of another LineRenderer's points. It copies the
 * points exactly when enabled, and then eases each point toward the source every frame.
 */
using NEON.Game.Managers;
using UnityEngine;
using System.Dynamic;
using System;
namespace NEON.Game.Beams{
    public class FollowAuxBeam : MonoBehaviour
    {       
        public float SyncSpeed = 1;
        LineRenderer lr;
        public LineRenderer SyncingLineRenderer;
        Vector3[] Ownline;
        Vector3[] SyncLine;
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
            SyncLine = new Vector3[count];
            Ownline = new Vector3[count];

            SyncingLineRenderer.GetPositions(SyncLine);
            // Both buffers start equal to the source, so the copy shows no lag on its first frame.
            System.Array.Copy(SyncLine,Ownline, count);
            lr.SetPositions(SyncLine);
            lr.positionCount = count;
        }
        void Update(){
            // Does nothing until OnEnable has run with a source assigned and built the buffers.
            if(!SyncingLineRenderer || SyncLine == null) return;
            SyncWithLineRenderer();
        }
        void SyncWithLineRenderer(){
            var currentharpness = SyncSpeed * Time.deltaTime;
            SyncingLineRenderer.GetPositions(SyncLine);
            for(int i = 0;i<SyncLine.Length;++i){
                var sl = SyncLine[i];
                // The blend factor falls from 1 at the first point to SyncSpeed times deltaTime at
                // the last point. The first point therefore snaps to the source and the tail
                // trails behind. Example: with 5 points, SyncSpeed 1 and deltaTime 0.02, point 2
                // uses Lerp(1, 0.02, 0.5) = 0.51.
                Ownline[i] = Vector3.Lerp(Ownline[i],sl,Mathf.Lerp(1,currentharpness,i/(float)(SyncLine.Length - 1)));
            }
            lr.SetPositions(Ownline);
        }
    }
}
