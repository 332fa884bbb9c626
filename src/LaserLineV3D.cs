/*
 * Renders a beam as a row of particles spaced along the local Z axis, while shader properties draw
 * its progress, impact, start, end and width. An outside caster reports each ray result through
 * LaserCastRay, which sets the length, end point and particle count, pushes the material values,
 * and rebuilds the particles only when count or size changed. Start must run first, because it
 * caches the transform, particle system and renderer. The progress setters only store values that
 * LaserControl applies on the next cast.
 */
using UnityEngine;

public class LaserLineV3D : MonoBehaviour {
	public AnimationCurve shaderProgressCurve;

	public AnimationCurve shaderImpactCurve;

	private float preSize;

	public float maxLength = 1f;

	public float moveHitToSource = 0.5f;

	private float HitLength;

	private ParticleSystem ps;

	private ParticleSystemRenderer psr;

	private Vector3 positionForExplosion;

	public int particleMeshLength = 1;

	private Vector3[] particleSpawnPositions;

	private Vector3 endPoint;

	private float globalProgress;

	private float globalimpactProgress;

	private ParticleSystem.Particle[] particles;

	private int positionArrayLength;

	public bool scalingWithSize = true;

	public float finalSize = 1f;

	private bool tempFix;

	private Transform _tOrigin;

	private void LaserControl() {
		// Raw progress values from the setters are reshaped by the curves before reaching the
		// shader.
		float progress = this.shaderProgressCurve.Evaluate(this.globalProgress);
		this.psr.material.SetFloat("_Progress", progress);
		float impactProgress = this.shaderImpactCurve.Evaluate(this.globalimpactProgress);
		this.psr.material.SetFloat("_ImpactProgress", impactProgress);
		this.psr.material.SetVector("_StartPosition", this._tOrigin.position);
		this.psr.material.SetVector("_EndPosition", this.endPoint);
		this.psr.material.SetFloat("_Distance", this.HitLength);
		this.psr.material.SetFloat("_MaxDist", this.HitLength);
		this.psr.material.SetFloat("_FinalSize", this.finalSize);
	}

	public void LaserCastRay(bool hit, float distance, float maxDist, Vector3 point, Color finalcolor) {
		if (this.scalingWithSize) {
			// Width follows the object's X scale, so a scale of 10 gives a size of 1.
			this.finalSize = this._tOrigin.lossyScale.x * 0.1f;
		}
		this.psr.material.SetColor("_FinalColor", finalcolor);
		if (hit) {
			this.HitLength = distance;
			// The explosion point is pulled back toward the origin by moveHitToSource units, but
			// MoveTowards never carries it past the origin.
			this.positionForExplosion = Vector3.MoveTowards(point, this._tOrigin.position, this.moveHitToSource);
			// Segment count is length over segment spacing, plus one when the rounded count is
			// below the distance; for example, distance 10, mesh length 1 and size 2 give 5, then
			// 6.
			this.positionArrayLength = Mathf.RoundToInt(distance / (this.particleMeshLength * this.finalSize));
			if (this.positionArrayLength < distance) {
				this.positionArrayLength++;
			}
			this.particleSpawnPositions = new Vector3[this.positionArrayLength];
			this.endPoint = point;
		} else {
			this.HitLength = this.maxLength;
			this.positionArrayLength = Mathf.RoundToInt(this.maxLength / (this.particleMeshLength * this.finalSize));
			if (this.positionArrayLength < this.maxLength) {
				this.positionArrayLength++;
			}
			this.particleSpawnPositions = new Vector3[this.positionArrayLength];
			// MoveTowards caps the end at maxLength from the origin, so it lies at whichever is
			// smaller, maxLength or maxDist.
			this.endPoint = Vector3.MoveTowards(this._tOrigin.position, this._tOrigin.position + this._tOrigin.forward * maxDist, this.maxLength);
			this.positionForExplosion = this.endPoint;
		}
		this.LaserControl();
		// Rebuilding only on a count or size change avoids reallocating every call; preSize keeps
		// the last size.
		if (this.positionArrayLength != this.particles.Length || this.preSize != this.finalSize) {
			this.UpdateLaserParts(finalcolor);
		}
		this.preSize = this.finalSize;
		this.tempFix = true;
	}

	private void Start() {
		this._tOrigin = this.transform;
		this.ps = GetComponent<ParticleSystem>();
		this.psr = GetComponent<ParticleSystemRenderer>();
		this.HitLength = 0f;
		// With a count of zero this leaves particles as an empty array, so the length check in
		// LaserCastRay can run.
		this.UpdateLaserParts(Color.black);
		this.tempFix = true;
	}

	private void OnEnable() {
		// The rebuild is skipped until Start has set the components.
		if (this.tempFix) {
			this.UpdateLaserParts(Color.black);
		}
	}

	private void UpdateLaserParts(Color finalcolor) {
		this.particles = new ParticleSystem.Particle[this.positionArrayLength];
		for (int i = 0; i < this.positionArrayLength; i++) {
			// Particle i sits at z equal to i times spacing, so index 3 with spacing 0.5 sits at
			// 1.5.
			this.particleSpawnPositions[i] = new Vector3(0f, 0f, 0f) + new Vector3(0f, 0f, (float)i * this.particleMeshLength * this.finalSize);
			this.particles[i].position = this.particleSpawnPositions[i];
			this.particles[i].startSize = this.finalSize;
			this.particles[i].startColor = new Color(1f, 1f, 1f);
		}
		this.ps.SetParticles(this.particles, this.particles.Length);
	}

	public void SetGlobalProgress(float gp) {
		this.globalProgress = gp;
	}

	public Vector3 GetEndPointPosition() {
		// This returns the pulled-back explosion point, not endPoint.
		return this.positionForExplosion;
	}

	public void SetGlobalImpactProgress(float gp) {
		this.globalimpactProgress = gp;
	}

	public void EnableRenderer(bool v) {
		if (this.psr.enabled != v) {
			this.psr.enabled = v;
		}
	}
}
