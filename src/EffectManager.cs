/*
 * Keeps a pool of effect objects per EffectType and a list of firework particle systems. Start
 * stores the singleton and fills the pools, so GetEffect depends on Init having run. GetEffect
 * returns the first pooled effect that reports itself not active. If every one is busy, it grows
 * that pool by one. Callers then position and play the returned effect through its Active
 * overloads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour {
    public static EffectManager Instance { get; set; }

    [SerializeField]
    private GameObject[] effectPrefabs;
    private Transform _transform;
    [SerializeField]
    Transform firework;
    [SerializeField]
    List<ParticleSystem> fireworks = new List<ParticleSystem>();
    [SerializeField]
    Dictionary<EffectType, List<EffectAbstract>> effectList = new Dictionary<EffectType, List<EffectAbstract>>();
    void Start() {
        Instance = this;
        _transform = transform;
        Init();
    }

    public void FireWork() {
        for (int i = 0; i < fireworks.Count; i++) {
            fireworks[i].Play();
        }
    }

    public EffectAbstract GetEffect(EffectType type) {
        // Indexing a Dictionary with a type that Init did not pool throws KeyNotFoundException.
        List<EffectAbstract> pool = effectList[type];
        for (int i = 0; i < pool.Count; i++) {
            if (!pool[i].IsActive()) {
                return pool[i];
            }
        }
        return CustomInstantiate(type);
    }

	private void Init(){
        for (int i = 0; i < firework.childCount; i++) {
            fireworks.Add(firework.GetChild(i).GetComponent<ParticleSystem>());
        }

        // Prefabs are indexed by the enum's integer value, so effectPrefabs must follow
        // EffectType's order.
        InstantiateEffect(EffectType.Explode, 5);
        InstantiateEffect(EffectType.ExplodeFirework, 5);
        InstantiateEffect(EffectType.StarPopUp, 5);
        InstantiateEffect(EffectType.Smoke, 5);
        InstantiateEffect(EffectType.TNT,4);
        System.GC.Collect();
    }
    private void InstantiateEffect(EffectType type,int amount = 16) {
        List<EffectAbstract> pool = new List<EffectAbstract>();
        for (int i = 0; i < amount; i++) {
            GameObject instance = Instantiate(effectPrefabs[(int)type], _transform);
            EffectAbstract effect = instance.GetComponent<EffectAbstract>();
            pool.Add(effect);
            // Copies start disabled so the base IsActive reports them as free.
            instance.active = false;
        }
        effectList.Add(type, pool);
    }

    private EffectAbstract CustomInstantiate(EffectType type) {
        try {
            List<EffectAbstract> pool = effectList[type];
            GameObject instance = Instantiate(effectPrefabs[(int)type], _transform);
            EffectAbstract effect = instance.GetComponent<EffectAbstract>();
            pool.Add(effect);
            instance.active = false;
            return effect;
        } catch {
            return null;
        }
    }
}
