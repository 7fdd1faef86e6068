/*
 * Particle explosion effect that counts as busy until its particle system stops. Active(pos,
 * color) first plays with a black start colour, then replaces it with the given colour.
 */
using UnityEngine;

public class ExplodeFX : EffectAbstract {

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
        ps.startColor = Color.black;
        ps.Play();
	}

	public override void Active (Vector3 pos, Color color)
    {
        Active(pos);
        ps.startColor = color;
    }
}
