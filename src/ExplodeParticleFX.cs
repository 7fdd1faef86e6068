/*
 * Plays a particle burst at a position and stays busy until the system stops. The colour overload
 * ignores its arguments.
 */
using UnityEngine;

public class ExplodeParticleFX : EffectAbstract {

	private ParticleSystem ps;

	void Awake () {
		ps = GetComponent<ParticleSystem>();
	}

    public override bool IsActive() {
        if (ps == null) {
            ps = GetComponent<ParticleSystem>();
        }
        return !ps.isStopped;
    }

    public override void Active (Vector3 pos) {
		gameObject.active = true;
		transform.position = pos;
        ps.Play();
	}

	public override void Active (Vector3 pos, Color color) {}
}
