/*
 * Static object pools, built from Resources folders the first time each nested class is used.
 * Enemies makes one pool per prefab under New2_fat, sized 8 on low-memory devices and 15
 * otherwise, and creates enemies that are scaled, initialised and kept across scene loads. Effects
 * makes one pool per prefab under Effects and reads the pool size and scale from each prefab's
 * name. The reset delegate given to every pool deactivates the object, and for effects it also
 * parents the object back under the EffectManager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Smooth.Pools;
using Smooth.Delegates;

public class Pools : MonoBehaviour {
    public static class Enemies
    {
        private const float BaseScale = 1.3f;
        private const float RandomScale = 0.05f;
        /// <summary>
        /// Static field initialisers run in textual order, so this must stay above EnemyPools.
        /// Otherwise LoadEnemies would read a pool size of 0.
        /// </summary>
        private static readonly int DefaultPoolSize = Singleton<GraphicsOptimizer>.GetInstance().hasLowMemory ? 8 : 15;

        public static readonly Pool<GameObject>[] EnemyPools = LoadEnemies("New2_fat");

        private static Pool<GameObject>[] LoadEnemies(string path)
        {
            List<Pool<GameObject>> pools =
                new List<Pool<GameObject>>();

            UnityEngine.Object[] prefabs = Resources.LoadAll(path);
            for (int i = 0; i < prefabs.Length; i++)
            {
                GameObject prefab = prefabs[i] as GameObject;
                // Each lambda captures its own iteration's prefab local, so every pool creates
                // copies of its own prefab. The pool is named after the prefab, and
                // GetEnemyPoolByName matches on that name.
                pools.Add(new Pool<GameObject>(
                    new DelegateFunc<GameObject>(() => {
                        return CreateEnemy(prefab);
                    }),
                    new DelegateAction<GameObject>(ResetEnemy), DefaultPoolSize, prefab.name)
                );
            }
            return pools.ToArray();
        }

        public static GameObject CreateEnemy(GameObject prefab)
        {
            var enemy = GameObject.Instantiate(prefab);
            GameObject.DontDestroyOnLoad(enemy);
            // The prefab's own scale is multiplied by 1.3 plus or minus 0.05, giving between 1.25
            // and 1.35 times.
            enemy.transform.localScale = enemy.transform.localScale * (BaseScale + UnityEngine.Random.Range(-RandomScale, RandomScale));
            enemy.GetComponent<AudioPlayer>().Init();
            enemy.GetComponent<CharacterShadows>().Init();
            enemy.GetComponentsInChildren<RadarMark>(true)[0].GetMaterial(); 
            Zombie_Damager[] damagers = enemy.GetComponentsInChildren<Zombie_Damager>(true);
            for (int j = 0; j < damagers.Length; j++)
            {
                damagers[j].Init();
            }
            enemy.GetComponent<AI_Agent_Enemy>().Init();
            return enemy;
        }

        public static void ResetEnemy(GameObject enemy)
        {
            enemy.SetActive(false);
        }

        public static List<Pool<GameObject>> GetEnemyPoolByName(String name)
        {
            List<Pool<GameObject>> result = new List<Pool<GameObject>>();
            for (int i = 0; i < EnemyPools.Length; i++)
            {

                // This is a case-sensitive substring match, so one name can return several pools,
                // and an empty name returns all of them.
                if (EnemyPools[i].name.Contains(name))
                {
                    result.Add(EnemyPools[i]);
                }
            }
            return result;
        }
    }

    public static class Effects
    {
        public static readonly Pool<GameObject>[] EffectPools =
            LoadEffects("Effects");

        private static Pool<GameObject>[] LoadEffects(string path)
        {
            List<Pool<GameObject>> pools =
                new List<Pool<GameObject>>();

            UnityEngine.Object[] prefabs = Resources.LoadAll(path);
            for (int i = 0; i < prefabs.Length; i++)
            {
                GameObject prefab = prefabs[i] as GameObject;
                // Names need at least three underscore-separated parts: "Blood_10_1.5" gives a
                // pool size of 10 and a scale of 1.5. The invariant culture makes the dot the
                // decimal separator everywhere. A name with fewer parts throws during static
                // initialisation.
                int poolSize = Convert.ToInt32(prefab.name.Split('_')[1]);
                float scale = Convert.ToSingle(prefab.name.Split('_')[2], System.Globalization.CultureInfo.InvariantCulture);
                pools.Add(new Pool<GameObject>(
                    new DelegateFunc<GameObject>(() => {
                        return CreateEffect(prefab, scale);
                    }),
                    new DelegateAction<GameObject>(ResetEffect), poolSize, prefab.name)
                );
            }
            return pools.ToArray();
        }

        public static GameObject CreateEffect(GameObject prefab, float scale)
        {
            var effect = GameObject.Instantiate(prefab);
            // New effects start inactive under the EffectManager, the same state ResetEffect
            // returns them to.
            effect.SetActive(false);
            effect.transform.SetParent(Singleton<EffectManager>.GetInstance().transform);
            ParticleSystem ps = effect.GetComponent<ParticleSystem>();
            // With a ParticleSystem on the root, startSize is scaled on the root and its direct
            // children only, and the transform is left alone. Without one, the transform gets the
            // uniform scale.
            if (ps != null)
            {
                ps.startSize *= scale;

                foreach (Transform child in effect.transform)
                {
                    ps = child.gameObject.GetComponent<ParticleSystem>();

                    if (ps) { ps.startSize *= scale; }
                }
            }
            else
            {
                effect.transform.localScale = new Vector3(scale, scale, scale);
            }
            return effect;
        }

        public static void ResetEffect(GameObject effect)
        {
            effect.SetActive(false);
            effect.transform.SetParent(Singleton<EffectManager>.GetInstance().transform);
        }
    }
}
