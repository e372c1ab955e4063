/*
 * Keeps the run's seed and a table of named floats that persists through PlayerPrefs. On Start,
 * GameState takes or generates a seed, builds a System.Random from it and loads the saved floats.
 * It writes the floats back when it is destroyed. GameStateSavedValue is a small handle created
 * from a key string. It reads and writes one entry of that table through Global.Gamestate, and the
 * entry is created as 0 on its first read.
 */
using NEON.Game;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NEON.Framework
{
    [Serializable]
    public struct GameStateSavedValue{
        public string key;
        public static implicit operator GameStateSavedValue(string value)
        {
            return new GameStateSavedValue()
            {
                key = value
            };
        }
        public static implicit operator float(GameStateSavedValue gssv){
            return gssv.Value;
        }
        /// <summary>
        /// Each copy of the struct keeps its own cached reference, because structs are copied by
        /// value.
        /// </summary>
        private GameState _gs;
        private GameState gs{
            get{
                if(_gs == null){
                    _gs = Global.Gamestate;
                }
                return _gs;
            }
            
        }
        public float Value{
            get{
                // This uses Unity's object truth test. With no live GameState, Value returns 0 and
                // Set does nothing.
                if(gs){
                    if(!gs.SavedData.ContainsKey(key)){
                        gs.SavedData.Add(key,0);
                    }
                    return gs.SavedData[key];
                }
                return 0;
            }
        }
        public void Set(float value){
            if(gs){
                if(gs.SavedData.ContainsKey(key)){
                    gs.SavedData[key] = value;
                }else{
                    gs.SavedData.Add(key,value);
                }
            }
        }


      

    }

    public class GameState : PersistentService
    {
        const string glyphs = "abcdefghijklmnopqrstuvwxyz0123456789";
        public string GameSeed;
        public int GameSeedInt => GameSeed.GetHashCode();
        public System.Random SeededRandom;

        [Sirenix.OdinInspector.DrawWithUnity]
        public stringFloat SavedData;

        public Attri attrs = new Attri();

        const string allkey = "_ALLKEYS";

        private void OnDestroy()
        {
            Save();
            
        }
        private void Start()
        {
            GenerateRandomSeed(GameSeed);
            LoadAllSavedData();
            
        }
        public void GenerateRandomSeed(string seed){
            GameSeed = seed;
            // When the seed is empty, Unity's global random is seeded from the current time, and
            // random lowercase letters and digits are appended to form a seed.
            if (GameSeed.Length == 0)
            {
                UnityEngine.Random.InitState(DateTime.Now.GetHashCode());
                for (int i = 0; i < UnityEngine.Random.Range(5,8); i++)
                {
                    GameSeed += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                }

            }
            Debug.Log("Seed is " + GameSeed);
            // Draws from SeededRandom depend on the seed string and not on Unity's global random.
            SeededRandom = new System.Random(GameSeedInt);
        }
        public void Save(){
            // PlayerPrefs cannot list its keys, so the key names are saved as one comma-joined
            // string under _ALLKEYS. Loading splits that string to find each float.
            string allkeys = string.Join(",",SavedData.Keys);
            PlayerPrefs.SetString(allkey,allkeys);
            foreach(var kp in SavedData){
                PlayerPrefs.SetFloat(kp.Key,kp.Value);
            }
        }

        [Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Large)]
        public void SaveAndReloadAllData(){
            Save();
            LoadAllSavedData();
        }
        [Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Medium)]
        public void LoadAllSavedData(){
            SavedData.Clear();
            string savedkeys = "";
            // In play mode, if no key list exists, every PlayerPrefs entry is wiped before
            // loading.
            if(Application.isPlaying)
                if(!PlayerPrefs.HasKey(allkey))
                    PlayerPrefs.DeleteAll();
            savedkeys = PlayerPrefs.GetString(allkey);
            // An empty list is skipped, because splitting "" would produce one empty key.
            if(savedkeys != ""){
                foreach(var k in savedkeys.Split(',')){
                    SavedData.Add(k, PlayerPrefs.GetFloat(k));
                }
            }
        }
        [Sirenix.OdinInspector.Button()]
        public void DeleteAllSavedData(){
            // This clears every PlayerPrefs entry, not only the keys tracked in SavedData.
            PlayerPrefs.DeleteAll();
            SavedData.Clear();
        }
    }
    
}
