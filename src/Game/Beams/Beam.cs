/*
 * Runs a pooled 2D beam weapon drawn with a LineRenderer. On enable it sizes itself from a
 * bullet-size table, tints itself and its particles by element, and starts one of six behaviours
 * chosen by BeamModes. Instant mode casts once. Speed-node and Bezier modes run coroutines that
 * move nodes every frame, while continuous, Miantiao and particle modes are advanced from
 * LateUpdate until shrinking is set. Each mode writes lineNodes, which feeds the line, the despawn
 * position in shrinkBeam and the baked disappear-effect mesh; shrinkBeam narrows the line to zero,
 * then BeamOff spawns the disappear effect and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using NEON.Framework;
using NEON.Framework.GamePlay;
using NEON.Game.Managers;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Beams
{
	/// <summary>
	/// NormalizeLineRender fetches the LineRenderer with GetComponent, and every mode draws through
	/// it, so the component must be present.
	/// </summary>
	[RequireComponent(typeof(LineRenderer))]
	public class Beam : Poolable
	{
		[TabGroup("Damage")]
		public float Damage;
		[TabGroup("Damage")]
		public float ElementHeatPercent = 1f;
		[TabGroup("Damage")]
		public DamageInfo dinfo;
		[TabGroup("Damage")]
		public NEON.Framework.GamePlay.Tag element;
		[TabGroup("Damage")]
		public LayerMask HitLayer;
		/// <summary>
		/// Set in Awake to the "Ground" layer. Continuous and instant modes linecast against it on
		/// its own and remove it from HitLayer for their circle casts.
		/// </summary>
		private LayerMask WallLayer;
		[TabGroup("Damage")]
		public Factions targetFilter;
		protected internal LineRenderer line;
		/// <summary>
		/// Shared buffer for the non-allocating casts; those calls report at most ten hits.
		/// </summary>
		protected RaycastHit2D[] hits = new RaycastHit2D[10];
		/// <summary>
		/// Reused by SetParticleMesh to bake the line's current shape into a particle system's
		/// shape module.
		/// </summary>
		protected Mesh FinalShape;

		//beam generic properties
		[System.NonSerialized] public float angleOffset;
		
		/// <summary>
		/// Multiplies the line width only while the disappear-effect mesh is baked;
		/// SetWidthByBulletSize then restores the table width.
		/// </summary>
		[TabGroup("Beam")] public float FxWidth = -5;

		[TabGroup("Damage")]
		public float push;
		[TabGroup("Beam")]
		public BeamModes BeamModes;
		[TabGroup("Beam")]
		[HideIf("InstantMode")]
		public int Segments = 10;
		[TabGroup("Beam")]
		public float range;
		/// <summary>
		/// Bullet size that GetSizeIndexByBulletSize turns into a texture, width and hit particle.
		/// It also sets the firing particle's offset in OnEnable and a quarter of it is the
		/// particle-mode cast radius; the drawn width is realWidth.
		/// </summary>
		[TabGroup("Beam")]
		public float Width;
		/// <summary>
		/// Growth rate of the beam. Miantiao mode also adds it to miantiaoDistance once per frame,
		/// without scaling by frame time.
		/// </summary>
		[TabGroup("Beam")]
		[InfoBox("贝塞尔模式下，此速度为节点移动到相对应位置得定速度")]
		public float Speed;

		/// <summary>
		/// Number of Bezier control points, including the one pinned to the emitter.
		/// </summary>
		[TabGroup("Beam")]
		[ShowIf("BezierMode")]
		[Range(3, 6)]
		public int BezierNodes = 4;
		/// <summary>
		/// Per-second rate at which each node's direction is slerped toward the previous node's,
		/// straightening the beam.
		/// </summary>
		public float DriftToCenterSpeed = 5;
		
		/// <summary>
		/// Width captured in OnEnable after table sizing. It serves as cast diameter and
		/// firing-particle offset because line.widthMultiplier changes while baking and shrinking.
		/// </summary>
		private float realWidth;
		[TabGroup("Beam")]
		[PooledParticleID]
		public int DisappearFX;

		[TabGroup("Collision")]
		public bool collideWithWall = true;
		[TabGroup("Collision")]
		public bool despawnOnHit = true;
		
		//generic effects
		[TabGroup("Effects")]
		public ParticleSystem FiringParticle;
		[TabGroup("Effects")]
		public ParticleSystem hitParticle;
		/// <summary>
		/// Allocated by each mode's start method, so its length depends on the mode: 2, Segments,
		/// or 300 in particle mode.
		/// </summary>
		internal Vector3[] lineNodes;
		[TableList(ShowPaging = false, AlwaysExpanded = true, ShowIndexLabels = true)]
		public BeamTextureSpec[] TextureSpecs;
		[TableList(ShowPaging = false, AlwaysExpanded = true, ShowIndexLabels = true)]
		public HitParticleSize[] hitParticleSpec;
		[DrawWithUnity]
		public ElementParticleDict ElementParticle;
		[ToggleGroup("TextureAnimation")]
		public bool TextureAnimation;
		[ToggleGroup("TextureAnimation")]
		public int TextureFrameCount;
		[ToggleGroup("TextureAnimation")]
		public float AnimationFPS;
		[ToggleGroup("TextureAnimation")]
		public float XMovementSpeed;
		/// <summary>
		/// Start colour for the line and the single-colour particles when an element is set.
		/// </summary>
		protected internal Color ElementColor;
		[InlineButton("BakeMeshForFXPreview")]
		public ParticleSystem DisappearPreview;
		
		//particle mode
		private float interval = 0.025f;
		/// <summary>
		/// Index 0 is the head, pinned to the emitter. New nodes are inserted at 1, so higher
		/// indices are older and farther along the beam.
		/// </summary>
		private List<PNode> _pNodes;
		private CatmullRom catmul;
		private float timer;

		public bool InstantMode
		{
			get { return BeamModes == BeamModes.InstantMode; }
		}
		
		public bool BezierMode
		{
			get { return BeamModes == BeamModes.BezierNodesMode; }
		}

		public bool SpeedMode
		{
			get { return BeamModes == BeamModes.SpeedNodesMode; }
		}

		/// <summary>
		/// Frames are stacked vertically. For example, AnimationFPS 10, 4 frames and 1.35 s of real
		/// time give 13.5 % 4 = 1.5, which is frame 1 and offset.y 0.25. The x offset scrolls by
		/// XMovementSpeed per second and % 1 keeps it between -1 and 1.
		/// </summary>
		void Animate()
		{
			int frame = (int) (Time.realtimeSinceStartup * AnimationFPS % TextureFrameCount);
			Material mat = LineMaterial;
			Vector2 offset = mat.mainTextureOffset;
			offset.y = 1f / TextureFrameCount * frame;
			offset.x -= XMovementSpeed * Time.deltaTime;
			offset.x = offset.x % 1;
			mat.mainTextureOffset = offset;
		}

		/// <summary>
		/// Renderer.material returns this renderer's own material instance, so the texture and
		/// offset edits below do not touch the shared asset.
		/// </summary>
		Material LineMaterial
		{
			get { return line.material; }
		}

		/// <summary>
		/// Shrinks the texture's vertical scale to one frame's height so that Animate can step
		/// between frames through offset.y.
		/// </summary>
		void InitMaterialTiling()
		{
			if (!TextureAnimation) return;
			Material mat = LineMaterial;
			Vector2 scale = mat.mainTextureScale;
			scale.y = 1f / TextureFrameCount;
			mat.mainTextureScale = scale;
		}
		
		/// <summary>
		/// NormalizeLineRender must run first because the following lines use line. Element
		/// particles are switched to emit from mesh triangles; LateUpdate supplies the baked line
		/// mesh every frame.
		/// </summary>
		protected virtual void Awake()
		{
			NormalizeLineRender();
			line.useWorldSpace = true;
			FinalShape = new Mesh();
			WallLayer = LayerMask.GetMask("Ground");
			foreach (KeyValuePair<Tag, ParticleSystem> pair in ElementParticle)
			{
				var s = pair.Value.shape;
				s.shapeType = ParticleSystemShapeType.Mesh;
				s.meshShapeType = ParticleSystemMeshShapeType.Triangle;
			}
		}

		protected void NormalizeLineRender()
		{
			line = GetComponent<LineRenderer>();
			line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			line.receiveShadows = false;
			line.allowOcclusionWhenDynamic = false;
		}

		/// <summary>
		/// Moves the world-space positions into this transform's local space so a baked mesh lines
		/// up with a particle system placed and rotated like the beam. GetPositions copies at most
		/// lineNodes.Length points.
		/// </summary>
		protected void ConvertToLocalSpace()
		{
			line.useWorldSpace = false;
			var count = line.GetPositions(lineNodes);
			for (var i = 0; i < count; i++)
			{
				lineNodes[i] = transform.InverseTransformPoint(lineNodes[i]);
			}

			line.SetPositions(lineNodes);
		}

		void OnValidate()
		{
			NormalizeLineRender();
			InitMaterialTiling();
		}

		/// <summary>
		/// The effect is spawned at the beam's position and rotation, so the line is converted to
		/// local space before baking. Afterwards the line stays in local space.
		/// </summary>
		protected ParticleSystem SpawnDisappearFx()
		{
			var poolObj = Global.GetService<ParticlePool>().SpawnAt(transform.position, DisappearFX, 0);
			poolObj.transform.rotation = transform.rotation;
			var ps = poolObj.GetComponent<ParticleSystem>();
			ConvertToLocalSpace();
			SetParticleMesh(ps, true);

			return ps;
		}

		/// <summary>
		/// Inspector button handler. It calls Awake so that line and FinalShape exist outside play
		/// mode before baking into the preview system.
		/// </summary>
		[UsedImplicitly]
		protected void BakeMeshForFXPreview()
		{
			Awake();
			ConvertToLocalSpace();
			SetParticleMesh(DisappearPreview, false);
		}

		/// <summary>
		/// With UseFxWidth, the FxWidth-scaled width is seen only by BakeMesh; SetWidthByBulletSize
		/// then resets line.widthMultiplier to the table value.
		/// </summary>
		protected void SetParticleMesh(ParticleSystem p, bool UseFxWidth = true)
		{
			var s = p.shape;
			if(UseFxWidth)line.widthMultiplier *= FxWidth;
			line.BakeMesh(FinalShape, false);
			if(UseFxWidth)SetWidthByBulletSize();
			s.mesh = FinalShape;
		}

		/// <summary>
		/// Clamping to 0..7 means TextureSpecs needs at least eight entries. A PixelHeight of 24
		/// gives a width of 24 / 16 = 1.5.
		/// </summary>
		public float GetRealWidthByIndex(int index)
		{
			index = Mathf.Clamp(index, 0, 7);
			return TextureSpecs[index].PixelHeight / 16f;
		}

		/// <summary>
		/// Each 0.4 of size above 1 is one index step. For example, 1.9 gives RoundToInt(2.25) = 2
		/// and 5 gives 10, capped to 7. Sizes below about 0.8 give negative results, so callers
		/// clamp.
		/// </summary>
		public static int GetSizeIndexByBulletSize(float size)
		{
			return Mathf.Min(Mathf.RoundToInt((size - 1f) / 0.4f), 7);
		}

		/// <summary>
		/// require width is clamped
		/// </summary>
		void SetWidthByBulletSize()
		{
			// The texture search takes the first spec at or after the index that has a texture, so
			// a gap uses a larger size's texture. If the spec at the index has no particle, each
			// later entry with a particle replaces hitParticle in turn, so the last one is kept.
			// It is scaled by requested scale over its own: scale 1 against 2 gives 0.5.
			var validWidth = Mathf.Clamp(GetSizeIndexByBulletSize(Width), 0, 7);
			
			for (int i = validWidth; i < TextureSpecs.Length; i++)
			{
				var spec = TextureSpecs[i];
				if (spec.Texture)
				{
					LineMaterial.mainTexture = spec.Texture;
					break;
				}
			}

			line.widthMultiplier = GetRealWidthByIndex(validWidth);

			var scale = hitParticleSpec[validWidth].scale;
			if (!hitParticleSpec[validWidth].Particle)
			{
				for (int i = validWidth+1; i < hitParticleSpec.Length; i++)
				{
					var o = hitParticleSpec[i];
					if (o.Particle)
					{
						hitParticle = o.Particle;
						hitParticle.transform.localScale = Vector3.one * (scale / o.scale);
					}
				}
			}
			else
			{
				hitParticle = hitParticleSpec[validWidth].Particle;
			}
		}

		/// <summary>
		/// Order matters here: table sizing happens before realWidth is captured, and element
		/// tinting happens before the mode starts drawing.
		/// </summary>
		protected virtual void OnEnable()
		{
			FiringParticle.gameObject.SetActive(true);
			// Placed Width behind the emitter along its facing; LateUpdate later moves it to half
			// of realWidth behind.
			FiringParticle.transform.position = transform.position - transform.right * Width;
			FiringParticle.transform.rotation = transform.rotation;
			FiringParticle.Play();
			hitParticle.gameObject.SetActive(true);
			hitParticle.Stop();
			SetWidthByBulletSize();
			realWidth = line.widthMultiplier;

			// The element particle is detached and reset to the world origin with no rotation. The
			// LateUpdate modes bake the world-space line without converting it, so mesh vertices
			// then match world positions.
			if (element)
			{
				ParticleSystem p = ElementParticle[element];
				p.transform.parent = null;
				p.transform.position = Vector3.zero;
				p.transform.rotation = Quaternion.identity;
				p.gameObject.SetActive(true);
				line.startColor = ElementColor;
				line.endColor = ElementColor;

				if (hitParticle)
				{
					var m = hitParticle.main;

					// Only a single start colour is replaced; gradient and random modes are left
					// as authored.
					if (m.startColor.mode == ParticleSystemGradientMode.Color)
					{
						var hm = hitParticle.main;
						hm.startColor = ElementColor;
					}
				}

				if (FiringParticle)
				{
					var m = FiringParticle.main;

					if (m.startColor.mode == ParticleSystemGradientMode.Color)
					{
						var hm = FiringParticle.main;
						hm.startColor = ElementColor;
					}
				}
			}

			// Instant mode runs once. The speed-node and Bezier modes drive themselves through
			// coroutines, while the remaining three are advanced from LateUpdate.
			switch (BeamModes)
			{
				case BeamModes.InstantMode:
					InstantBeamOn();
					break;
				case BeamModes.SpeedNodesMode:
					StartCoroutine(SpreadBeamOn());
					break;
				case BeamModes.BezierNodesMode:
					StartCoroutine(BezierBeamOn());
					break;
				case BeamModes.ContinuousMode:
					ContinuousModeOn();
					break;
				case BeamModes.Miantiao:
					MiantiaoOn();
					break;
				case BeamModes.ParticleMode:
					ParticleModeOn();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Starts with only the head node. Setting timer to interval makes the first update emit a
		/// node immediately.
		/// </summary>
		private void ParticleModeOn()
		{
			line.useWorldSpace = true;
			_pNodes = new List<PNode>(){new PNode(transform.position, transform.right)};
			lineNodes = new Vector3[300];
			timer = interval;
		}

		private void ParticleModeUpdate()
		{
			_pNodes[0].pos = transform.position;
			_pNodes[0].dir = transform.right;

			// Emits at most one node per frame. The timer resets to zero instead of subtracting,
			// so frames longer than interval do not catch up.
			if (timer >= interval)
			{
				_pNodes.Insert(1, new PNode(transform.position, transform.right));
				timer = 0;
			}
			else
			{
				timer += Time.deltaTime;
			}

			var breakIndex = -1;
			var td = 0f;
			for (int i = 1; i < _pNodes.Count; i++)
			{
				var diff = _pNodes[i].pos - _pNodes[i-1].pos;
				var dmag = diff.magnitude;
				// Caps each link at the distance a node travels in one interval plus 10%; with
				// Speed 20 that is 0.55. A clamped node is dragged along, and its direction eases
				// toward its predecessor's.
				if (dmag > Speed * interval * 1.1f)
				{
					_pNodes[i].pos = _pNodes[i-1].pos + Vector3.ClampMagnitude(diff, Speed*interval*1.1f);
					_pNodes[i].dir = Vector3.Slerp(_pNodes[i].dir, _pNodes[i-1].dir, Time.deltaTime*DriftToCenterSpeed);
				}

				// Bends nodes near the target. Inside InnerStickingRadius they aim straight at it.
				// Between the radii, with inner 1, outer 2.5 and distance 1.75, the curve is
				// evaluated at 0.5 and then weighted by (2.5-1.75)/2.5 = 0.3.
				if (MiantiaoTarget)
				{
					//give it stick
					var tarDiff = MiantiaoTarget.position - _pNodes[i].pos;
					var tarDistance = tarDiff.magnitude;
					if (tarDistance < stickingRadius)
					{
						if (tarDistance <= InnerStickingRadius)
						{
							_pNodes[i].dir = tarDiff.normalized;
						}
						else
						{
							var evalT = (tarDistance-InnerStickingRadius)/(stickingRadius-InnerStickingRadius);
							evalT = stickCurve.Evaluate(evalT);
							_pNodes[i].dir = Vector3.Slerp(_pNodes[i].dir, tarDiff.normalized, evalT * ((stickingRadius-tarDistance)/stickingRadius));
						}
					}
				}
				
				if (breakIndex != -1) break;
				_pNodes[i].pos += _pNodes[i].dir * Speed * Time.deltaTime;
				
				//check terminate
				diff = _pNodes[i].pos - _pNodes[i-1].pos;
				dmag = diff.magnitude;
				td += dmag;
				// Path length is capped at 1.1 times range. With range 10 and a running total of
				// 11.4, this node is pulled back 0.4 along its link and every later node is cut.
				if (td >= range*1.1f)
				{
					breakIndex = i + 1;
					//mid node to en node
					var remain = td - (range*1.1f);
					_pNodes[i].pos = _pNodes[i-1].pos + Vector3.ClampMagnitude(diff, dmag - remain);
					break;
				}
				
				// Casts along each link with a quarter of Width as radius. The first valid
				// collider ends the beam at the hit centroid. A collider without a Hitbox still
				// stops it but deals no damage, and successful damage makes that hitbox the target
				// later nodes bend toward.
				var hitCount = Physics2D.CircleCastNonAlloc(_pNodes[i-1].pos, Width*0.25f, diff.normalized, hits, dmag, HitLayer);
				if (hitCount > 0)
				{
					for (var k = 0; k < hitCount; k++)
					{
						var hit = hits[k];
						if (isValidTarget(hit.collider, out var hitbox))
						{
							breakIndex = i + 1;
							_pNodes[i].pos = hit.centroid;
				
							if (!hitbox)break;
							dinfo.SetDamagingInstantValues(hit.centroid, _pNodes[i].dir * push, Damage, Damage*ElementHeatPercent);
							if(hitbox.TakeDamage(dinfo))MiantiaoTarget = hitbox.transform;
							
							break;
						}
					}
				}
			}
			
			// Drops every node past the stopping node; breakIndex is one past it.
			if (breakIndex != -1 && _pNodes.Count > breakIndex)_pNodes.RemoveRange(breakIndex, _pNodes.Count - breakIndex);

			// With more than two nodes, the chain is smoothed by a CatmullRom that is reused
			// between frames and fed the current positions. lineNodes holds 300 positions, which
			// bounds how many points can be copied.
			if (_pNodes.Count > 2)
			{
				var lpNodes = new List<Vector3>();
				for (int i = 0; i < _pNodes.Count; i++)
				{
					lpNodes.Add(_pNodes[i].pos);
				}
				
				if (catmul == null)
				{
					catmul = new CatmullRom(lpNodes, 4, false);
				}
				else
				{
					catmul.Update(lpNodes);
				}
				
				var allpoints = catmul.GetPoints();
				for (int i = 0; i < allpoints.Length; i++)
				{
					lineNodes[i] = allpoints[i].position;
				}
				
				line.positionCount = allpoints.Length;
				line.SetPositions(lineNodes);
				line.positionCount = allpoints.Length;
			}
			else
			{
				for (int i = 0; i < _pNodes.Count; i++)
				{
					lineNodes[i] = _pNodes[i].pos;
				}
				line.positionCount = _pNodes.Count;
				line.SetPositions(lineNodes);
				line.positionCount = _pNodes.Count;
			}

			// The hit particle follows the tail node, whether or not anything was hit.
			ShowHitParticle(_pNodes.Last().pos);
		}

		//miantiao mode
		public bool isMiantiao => BeamModes == BeamModes.Miantiao;
		/// <summary>
		/// Evaluated from 0 at InnerStickingRadius to 1 at stickingRadius to weight the bend toward
		/// the target.
		/// </summary>
		[TabGroup("Beam")]
		public AnimationCurve stickCurve;
		[TabGroup("Beam")]
		public float stickingRadius = 2.5f;
		[TabGroup("Beam")]
		public float InnerStickingRadius = 1;
		/// <summary>
		/// Full cone width in degrees; half of it is allowed on each side of the facing direction.
		/// </summary>
		[ShowIf("isMiantiao")]
		[TabGroup("Beam")]
		public float MiantiaoAngle = 60;

		/// <summary>
		/// Measures the angle to the collider's transform position, not its nearest point. With 60,
		/// targets more than 30 degrees off the facing are rejected.
		/// </summary>
		bool MiantiaoValidTarget(Collider2D col)
		{
			var diff = col.transform.position - transform.position;
			if (Vector2.Angle(transform.right, diff) > MiantiaoAngle * 0.5f)
			{
				return false;
			}

			return isValidTarget(col, out _);
		}

		/// <summary>
		/// A null collider is rejected. Colliders without a Hitbox are accepted with hitbox left
		/// null, so they stop the beam without taking damage. Killable hitboxes must pass
		/// dinfo.BlocksBy, and non-killable ones need rb set.
		/// </summary>
		bool isValidTarget(Collider2D col, out Hitbox hitbox)
		{
			hitbox = null;
			if (!col) return false;
			
			if (col.TryGetComponent(out Hitbox possibleHit))
			{
				if (possibleHit.killable)
				{ //registered as enemy
					if (!dinfo.BlocksBy(possibleHit)) return false;
				}
				else
				{ //as solid terrain
					if (!possibleHit.rb) return false;
				}

				hitbox = possibleHit;
			}

			return true;
		}
		

		
		/// <summary>
		/// Four Bezier control points for Miantiao mode, with their directions kept in mNodeDir at
		/// the same indices.
		/// </summary>
		private List<Vector2> mNodes = new List<Vector2>();
		private List<Vector2> mNodeDir = new List<Vector2>();
		/// <summary>
		/// Target search radius. It grows by Speed every frame from zero and is not capped by
		/// range.
		/// </summary>
		private float miantiaoDistance;
		private Collider2D[] cols = new Collider2D[10];
		/// <summary>
		/// Shared by Miantiao and particle modes. Each frame a stored target bends the beam end
		/// toward itself.
		/// </summary>
		private Transform MiantiaoTarget;

		/// <summary>
		/// curLength restarts at zero, so the beam grows out from the emitter again.
		/// </summary>
		private void ContinuousModeOn()
		{
			line.useWorldSpace = true;
			lineNodes = new Vector3[2];
			line.SetPositions(lineNodes);
			line.positionCount = 2;
			curLength = 0;
			elapsed = 0.25f;
		}

		/// <summary>
		/// All four control points start at the emitter, facing the emitter's right.
		/// </summary>
		private void MiantiaoOn()
		{
			line.useWorldSpace = true;
			lineNodes = new Vector3[Segments];
			line.SetPositions(lineNodes);
			line.positionCount = Segments;
			miantiaoDistance = 0;
			MiantiaoTarget = null;
			for (int i = 0; i < 4; i++)
			{
				mNodes.Add(transform.position);
				mNodeDir.Add(transform.right);
			}
		}

		/// <summary>
		/// Once shrinking is set, the mode updates stop, so the shape freezes while shrinkBeam
		/// narrows it. Animation, the firing particle and the element mesh still refresh.
		/// </summary>
		private void LateUpdate()
		{
			if (!shrinking)
			{
				switch (BeamModes)
				{
					case BeamModes.ContinuousMode:
						ContinuousUpdate();
						break;
					case BeamModes.Miantiao:
						MiantiaoUpdate();
						break;
					case BeamModes.ParticleMode:
						ParticleModeUpdate();
						break;
				}	
			}
			

			if (TextureAnimation) Animate();

			FiringParticle.transform.position = transform.position - transform.right * (realWidth * 0.5f);

			if (element)
			{
				var ep = ElementParticle[element];
				SetParticleMesh(ep, false);
			}
		}

		private void MiantiaoUpdate()
		{
			miantiaoDistance += Speed;

			//validate current target
			if (MiantiaoTarget)
			{
				var diff = MiantiaoTarget.position - transform.position;
				// The current target is dropped when it lies beyond the search radius or outside
				// the cone, so a new search runs below.
				if (diff.magnitude > miantiaoDistance || Vector2.Angle(transform.right, diff) > MiantiaoAngle*0.5f)
				{
					MiantiaoTarget = null;
				}
			}

			if (MiantiaoTarget == null)
			{
				// Takes the first valid collider in the order the overlap returns them, not the
				// nearest.
				var hitcount = Physics2D.OverlapCircleNonAlloc(transform.position, miantiaoDistance, cols, HitLayer);

				for (int i = 0; i < hitcount; i++)
				{
					if (MiantiaoValidTarget(cols[i]))
					{
						MiantiaoTarget = cols[i].transform;
						break;
					}
				}
			}

			mNodeDir[0] = transform.right;
			// Each direction eases toward its predecessor's while the link keeps its length, so
			// turning the emitter sweeps the beam gradually.
			for (int i = 1; i < 4; i++)
			{
				var diff = mNodes[i] - mNodes[i-1];
				var newDir = Vector3.Slerp(mNodeDir[i], mNodeDir[i-1], Time.deltaTime*DriftToCenterSpeed);
				mNodes[i] = mNodes[i-1] + (Vector2)(newDir * diff.magnitude);
				mNodeDir[i] = newDir;
			}

			//set back first node, because its first referenced, using new bezier here will cause problem
			mNodes[0] = transform.position;
			
			//move final
			mNodes[3] += mNodeDir[3] * Speed*Time.deltaTime;
			// These two steps clamp the end point to within range of the emitter; d is then the
			// resulting beam length.
			mNodes[3] = mNodes[3] - mNodes[0];
			mNodes[3] = (Vector2)Vector3.ClampMagnitude(mNodes[3], range) + mNodes[0];
			var d = (mNodes[3] - mNodes[0]).magnitude;

			//move middle to fit into the range
			for (int i = 1; i < 4; i++)
			{
				// Control points are laid along their own directions at thirds of d; for d = 9
				// they sit 3, 6 and 9 from the emitter.
				mNodes[i] = (mNodeDir[i] * d *(i/3f)) + mNodes[0];
			}

			if (MiantiaoTarget != null)
			{
				// The end moves toward the target by Speed per second after the range clamp, so it
				// can stay on a target until the validation above drops it.
				mNodes[3] = Vector3.MoveTowards(mNodes[3], MiantiaoTarget.position, Speed*Time.deltaTime);
			}
			
			// Samples the curve at Segments evenly spaced t values from 0 to 1.
			for (int i = 0; i < Segments; i++)
			{
				var t = (float) i / (Segments - 1);
				lineNodes[i] = Bezier.EvaluateNonAlloc(t, mNodes);
			}
			
			line.SetPositions(lineNodes);
			ShowHitParticle(mNodes[3]);
		}

		private float curLength;
		private float elapsed;
		private bool shrinking = false;
		
		/// <summary>
		/// Grows the beam by Speed per second up to range, then shortens it to any wall, which is
		/// damaged if it has a Hitbox. With despawnOnHit the first hitbox passing BlocksBy ends the
		/// beam at the hit centroid. Otherwise every hit is damaged and the beam passes through.
		/// </summary>
		private void ContinuousUpdate()
		{
			curLength += Time.deltaTime * Speed;
			curLength = Mathf.Min(curLength, range);
			var p0 = transform.position;
			lineNodes[0] = p0;
			lineNodes[1] = transform.right * curLength + p0;
			
			if (collideWithWall)
			{
				var wall = Physics2D.Linecast(transform.position, lineNodes[1], WallLayer.value);
				
				if (wall.collider)
				{
					lineNodes[1] = wall.point;
					HandleHit(wall, true);
				}
			}

			var hitCount = Physics2D.CircleCastNonAlloc(lineNodes[0], realWidth/2f, transform.right, hits, (lineNodes[1] - transform.position).magnitude, HitLayer & ~WallLayer);

			if (hitCount > 0)
			{
				if (despawnOnHit)
				{
					for (var i = 0; i < hitCount; i++)
					{
						var hit = hits[i];
						if (dinfo.BlocksBy(hit.collider.GetComponent<Hitbox>()))
						{
							HandleHit(hit, true);
							lineNodes[1] = hit.centroid;
							break;
						}
					}
				}
				else
				{
					for (var i = 0; i < hitCount; i++)
					{
						var hit = hits[i];
						HandleHit(hit, false);
					}
				}
			}

			ShowHitParticle(lineNodes[1]);

			line.SetPositions(lineNodes);
			line.positionCount = 2;

			// Throws if the end point is exactly the world origin.
			if (line.GetPosition(1) == Vector3.zero)
				throw new Exception("End point should not be zero");
		}

		/// <summary>
		/// The Bezier coroutine runs until the object is destroyed. Every 0.25 s it searches around
		/// each non-emitter node for a hitbox within 60 degrees of the facing (dot above 0.5).
		/// Damage is applied on that tick only while the end node lies inside the target's
		/// collider, so at most four hits per second.
		/// </summary>
		private IEnumerator BezierBeamOn()
		{
			var bnodes = new List<Vector2>();
			var bnodeDir = new List<Vector2>();
			var segmentLength = range / (BezierNodes);
			lineNodes = new Vector3[Segments];
			line.SetPositions(lineNodes);
			line.positionCount = Segments;
			line.useWorldSpace = true;

			for (int i = 0; i < BezierNodes; i++)
			{
				bnodes.Add(transform.position);
				bnodeDir.Add(transform.right);
			}

			float elapsed = 0f;
			Hitbox trackingHitbox = null;
			while (true)
			{
				var distancePerFrame = Time.deltaTime * Speed;
				bnodes[0] = transform.position;
				bnodeDir[0] = transform.right;
				Collider2D[] cols = new Collider2D[3];

				if (elapsed > 0.25f)
				{
					elapsed -= 0.25f;
					//seek tracking target
					bool found = false;
					for (int i = 1; i < BezierNodes; i++)
					{
						var resultCount = Physics2D.OverlapCircleNonAlloc(bnodes[i], range / (BezierNodes), cols);
						if (resultCount > 0)
						{
							for (int index = 0; index < resultCount; index++)
							{
								var h = cols[index].GetComponent<Hitbox>();
								if(!h) continue;
								
								if(h.IgnorePlayerBullet && (dinfo.targetFilter & Factions.Monster) == Factions.Monster)continue;
								if(h.IgnoreMonsterBullet && (dinfo.targetFilter & Factions.Player) == Factions.Player)continue;
								var diff = h.transform.position - transform.position;
								if (Vector2.Dot(diff.normalized, transform.right) > 0.5)
								{
									trackingHitbox = h;
									found = true;
									break;
								}
							}
						}
					}

					if (!found)
					{
						trackingHitbox = null;
						hitParticle.Stop();
					}

					//do tracking
					if (trackingHitbox && trackingHitbox.GetComponent<Collider2D>().OverlapPoint(bnodes.Last()))
					{
						if (!hitParticle.isPlaying)
						{
							hitParticle.transform.position = bnodes[bnodes.Count - 1];
							hitParticle.transform.SetDirection2D(bnodeDir[bnodes.Count - 1]);
							hitParticle.Play();
						}
						
						//do damage
						dinfo.SetDamagingInstantValues(trackingHitbox.transform.position, bnodeDir[bnodes.Count - 1] * push,Damage, Damage*ElementHeatPercent);
						if (trackingHitbox.TakeDamage(dinfo))
						{
							var colRb = trackingHitbox.killable ? trackingHitbox.killable.GetComponent<Rigidbody2D>()
								: trackingHitbox.rb;
							Global.GetService<MaterialEffectsManager>().SpawnEffect(colRb.sharedMaterial, trackingHitbox.transform.position, -bnodeDir[bnodes.Count - 1], 0);
						}
					}
				}

				//do tracking
				if (trackingHitbox)
				{
					// Speed times frame time is used as a lerp fraction here, not a distance, so
					// at 60 fps with Speed 6 the end closes 10% of the gap each frame.
					bnodes[bnodes.Count - 1] = Vector2.Lerp(bnodes[bnodes.Count - 1],
						trackingHitbox.transform.position, distancePerFrame);
					bnodeDir[bnodes.Count - 1] =
						(bnodes[bnodes.Count - 1] - bnodes[bnodes.Count - 2]).normalized;

					var vToT = trackingHitbox.transform.position - transform.position;
					var dToT = vToT.magnitude;
					// While tracking, spacing is spread evenly over the distance to the target
					// instead of over range.
					segmentLength = dToT / BezierNodes;
					hitParticle.transform.position = bnodes[bnodes.Count - 1];
					hitParticle.transform.SetDirection2D(bnodeDir[bnodes.Count - 1]);
				}
				else
				{
					segmentLength = range / (BezierNodes);
				}

				//starting to strain middle nodes
				for (int i = 1; i < (trackingHitbox ? BezierNodes - 1 : BezierNodes); i++)
				{
					var percent = 1f;
					var div = (bnodes[i] - bnodes[0]);
					// The pull weakens as a node gets farther from the emitter. With range 10, a
					// node 4 away uses 0.6, and beyond range the weight turns negative.
					var p = percent - (div.magnitude / range);
					bnodes[i] = Vector2.Lerp(bnodes[i],
						bnodes[i - 1] + bnodeDir[i - 1] * segmentLength, p * distancePerFrame);
					bnodeDir[i] =
						(bnodes[i] - bnodes[i - 1]).normalized;
				}

				//draw beam nodes
				for (int i = 0; i < lineNodes.Length; i++)
				{
					var t = (float) i / (Segments - 1);
					lineNodes[i] = Bezier.EvaluateNonAlloc(t, bnodes);
				}

				line.SetPositions(lineNodes);
				yield return null;
				elapsed += Time.deltaTime;
			}
		}

		/// <summary>
		/// Emits a node every range/Speed/Segments seconds; range 10, Speed 20 and Segments 10 give
		/// 0.05 s. Each node flies straight along the direction it was emitted in. Nodes past range
		/// are removed with a hit particle shown where they left.
		/// </summary>
		private IEnumerator SpreadBeamOn()
		{
			line.useWorldSpace = true;
			lineNodes = new Vector3[Segments];
			var nodes = new List<Vector3>();
			var vels = new List<Vector3>();

			nodes.Add(transform.position);
			vels.Add(transform.right * Speed);
			nodes.Add(transform.position);
			vels.Add(transform.right * Speed);

			float elapsed = 0;
			float segmentTime = range / Speed / Segments;
			while (true)
			{
				nodes[0] = transform.position;
				for (int i = nodes.Count - 1; i >= 1; i--)
				{
					if (Vector3.Distance(nodes[i], nodes[0]) > range)
					{
						ShowHitParticle(nodes[i]);
						nodes.RemoveAt(i);
						vels.RemoveAt(i);
					}
					else
					{
						nodes[i] += vels[i] * Time.deltaTime;
					}
				}

				if (elapsed >= segmentTime)
				{
					elapsed -= segmentTime;
					nodes.Insert(1, transform.position);
					vels.Insert(1, transform.right * Speed);
				}

				lineNodes = nodes.ToArray();
				line.positionCount = nodes.Count;

				line.SetPositions(lineNodes);
				elapsed += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Walks the line segment by segment and cuts the line at the first blocking hit. Damage
		/// applies at most once per checkDelay seconds.
		/// </summary>
		private IEnumerator BeamCollisionCheck(float checkDelay)
		{
			float elapsed = 0f;
			while (true)
			{
				var lc = false;
				for (int i = 0; i < lineNodes.Length - 1; i++)
				{
					var n0 = lineNodes[i];
					var n1 = lineNodes[i + 1];
					var hit = Physics2D.Linecast(n0, n1, HitLayer);

					if (hit.collider != null)
					{
						if (hit.collider.TryGetComponent(out Hitbox hitbox))
						{
							if (hitbox.IgnorePlayerBullet && (dinfo.targetFilter & Factions.Monster) == Factions.Monster)
							{
								lc = false;
							}
							else if (hitbox.IgnoreMonsterBullet && (dinfo.targetFilter & Factions.Player) == Factions.Player)
							{
								lc = false;
							}
							else
							{
								lc = true;
							}
						}
						else
						{
							lc = true;
						}

						if (lc)
						{
							lineNodes[i] = hit.point;

							//set damage each specific time interval
							if (elapsed > checkDelay)
							{
								elapsed = 0;
								dinfo.SetDamagingInstantValues(hit.point, hit.normal * push, Damage, Damage*ElementHeatPercent);
								hitParticle.transform.position = hit.point;
								hitParticle.transform.SetDirection2D(hit.normal);
								hitParticle.gameObject.SetActive(true);
								hitParticle.Play();
								if (hitbox.TakeDamage(dinfo))
								{
									Global.GetService<MaterialEffectsManager>().SpawnEffect(hit.collider.attachedRigidbody.sharedMaterial,
										hit.point, hit.normal, 0);
								}
							}

							line.SetPosition(i, lineNodes[i]);
							line.positionCount = i + 1;
							break;
						}
					}
				}

				if (!lc)
				{
					hitParticle.Stop();
					hitParticle.gameObject.SetActive(false);
				}

				elapsed += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// The hit particle is detached only while active, so it can finish after the beam is
		/// destroyed. Together with the element particle it is set to destroy itself once stopped.
		/// </summary>
		public void BeamOff()
		{
			FiringParticle.Stop();
			
			if (hitParticle.gameObject.activeSelf)
			{
				hitParticle.transform.parent = null;
			}

			
			var hm = hitParticle.main;
			hm.loop = false;
			hm.stopAction = ParticleSystemStopAction.Destroy;
			
			SpawnDisappearFx();
			if (element)
			{
				var ep = ElementParticle[element];
				
				var fm = ep.main;
				ep.Stop();
				fm.stopAction = ParticleSystemStopAction.Destroy;
			}
			
			Destroy(gameObject);
		}

		/// <summary>
		/// Subtracted once per frame, not per second.
		/// </summary>
		[TabGroup("Beam")] public float shrinkSpeed = 0.1f;
		/// <summary>
		/// Reports the end point and facing through BulletDespawn, then narrows the line. Width 1
		/// with shrinkSpeed 0.1 takes 10 frames, and the hit particle loses a tenth of its starting
		/// scale on each.
		/// </summary>
		internal IEnumerator shrinkBeam()
		{
			Vector3 pos;
			Vector3 dir;
			switch (BeamModes)
			{
				case BeamModes.InstantMode:
				case BeamModes.SpeedNodesMode:
				case BeamModes.BezierNodesMode:
				case BeamModes.ContinuousMode:
				case BeamModes.Miantiao:
					pos = lineNodes.Last();
					dir = transform.right * Speed;
					break;
				case BeamModes.ParticleMode:
					var last = _pNodes.Last();
					pos = last.pos;
					dir = last.dir * Speed;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			
			((NEONPlayerState)Global.PlayerState).BulletDespawn(this, pos, dir);
			var hitparticlestartscale = hitParticle.transform.localScale.x;
			shrinking = true;
			var tickstogo = line.widthMultiplier / shrinkSpeed;
			
			while (line.widthMultiplier > 0)
			{
				line.widthMultiplier -= shrinkSpeed;
				var s = hitParticle.transform.localScale.x;
				s -= hitparticlestartscale / tickstogo;
				hitParticle.transform.localScale = s * Vector3.one;
				yield return null;
			}
			
			BeamOff();
		}

		/// <summary>
		/// Moves the hit particle and makes sure it is active and playing without restarting it.
		/// </summary>
		void ShowHitParticle(Vector3 pos)
		{
			hitParticle.transform.position = pos;
			if (!hitParticle.gameObject.activeSelf)
			{
				hitParticle.gameObject.SetActive(true);
			}
			if (!hitParticle.isPlaying)
				hitParticle.Play();
		}

		/// <summary>
		/// Casts once. The firing particle is detached and set to destroy on stop so it outlives
		/// the beam. The wall linecast shortens the circle cast that follows. Colliders without a
		/// Hitbox are skipped, and without despawnOnHit every blocking hitbox is damaged while the
		/// line runs to its full end.
		/// </summary>
		void InstantBeamOn() //bad naming, should be lasermode
		{
			FiringParticle.transform.parent = null;
			ParticleSystem.MainModule fm = FiringParticle.main;
			fm.stopAction = ParticleSystemStopAction.Destroy;
			line.useWorldSpace = true;
			lineNodes = new Vector3[2];
			lineNodes[0] = transform.position;
			var segmentEnd = transform.right * range + transform.position;
			var hitDetected = false;

			if (collideWithWall)
			{
				var wall = Physics2D.Linecast(transform.position, segmentEnd, WallLayer.value);
				
				if (wall.collider)
				{
					segmentEnd = wall.point;
					HandleHit(wall, true);
					hitDetected = true;
					lineNodes[1] = segmentEnd;
				}
			}
			
			var hitCount = Physics2D.CircleCastNonAlloc(transform.position, realWidth/2f, transform.right, hits, (segmentEnd - transform.position).magnitude, HitLayer & ~WallLayer);
			
			if (hitCount > 0)
			{
				if (despawnOnHit)
				{
					for (var i = 0; i < hitCount; i++)
					{
						var hit = hits[i];
						if(!hit.collider.TryGetComponent(out Hitbox hb))continue;
						
						if (dinfo.BlocksBy(hb))
						{
							HandleHit(hit, true);
							lineNodes[1] = hit.centroid;
							hitDetected = true;
							break;
						}
					}
				}
				else
				{
					for (var i = 0; i < hitCount; i++)
					{
						var hit = hits[i];
						if(!hit.collider.TryGetComponent(out Hitbox hb))continue;
						
						if (dinfo.BlocksBy(hb))
						{
							HandleHit(hit, false);
							hitDetected = true;
						}
					}

					lineNodes[1] = segmentEnd;
					ShowHitParticle(segmentEnd);
				}
			}
			
			if (!hitDetected)
			{
				lineNodes[1] = segmentEnd;
				ShowHitParticle(segmentEnd);
			}

			line.SetPositions(lineNodes);
			line.positionCount = 2;

			if (line.GetPosition(1) == Vector3.zero)
				throw new Exception("End point should not be zero");
		}

		/// <summary>
		/// Damage goes to any collider with a Hitbox. When TakeDamage returns true, an effect is
		/// spawned using the shared physics material of the hit's attached rigidbody.
		/// </summary>
		void HandleHit(RaycastHit2D hit, bool hitEffect)
		{
			if (hitEffect)
			{
				ShowHitParticle(hit.point);
				hitParticle.transform.SetDirection2D(hit.normal);
			}

			if (hit.collider && hit.collider.TryGetComponent(out Hitbox hitbox))
			{
				dinfo.SetDamagingInstantValues(hit.point, hit.normal * push, Damage, Damage*ElementHeatPercent);
				if (hitbox.TakeDamage(dinfo))
				{
					Global.GetService<MaterialEffectsManager>().SpawnEffect(hit.collider.attachedRigidbody.sharedMaterial,
						hit.point, hit.normal, 0);
				}
			}
		}

		/// <summary>
		/// Calls BeamOff after a 0.1 s delay.
		/// </summary>
		IEnumerator EndEffects()
		{
			yield return new WaitForSeconds(0.1f);
			BeamOff();
		}

		/// <summary>
		/// A class, so writes through _pNodes[i] change the stored node in place rather than a
		/// copy.
		/// </summary>
		internal class PNode
		{
			public Vector3 pos;
			public Vector3 dir;

			public PNode(Vector3 p, Vector3 d)
			{
				pos = p;
				dir = d;
			}
		}
	}
}
