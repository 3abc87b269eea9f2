/*
 * Spawns a character object for each player at the scene objects named "Spawn N", using loader
 * components for its skin, default animations and non-weapon clothes. It also places a
 * screen-space nickname label above each character, and sets the end-of-match animation once a
 * Skin child appears. InitReferences must run before ShowPlayers, because the model comes from
 * there; Awake supplies the camera, the label container and the label prefab.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using GameClient.Inventory.Loaders;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class Players3DView : MonoBehaviour
    {
        MatchResultModel model;
        List<GameObject> playerGameObjects;
        List<NickName> playerNickNameObjects;
        Camera cam;
        Transform PlayerNickNamesContainer;
        GameObject nickNamePrefab;

        public void InitReferences()
        {
            model = MatchResultApplication.Instance.Model;
        }

        /// <summary>
        /// If no camera has been assigned, any Camera found in the scene is used to place the
        /// labels.
        /// </summary>
        private void Awake()
        {
            if(cam == null)
            {
                cam = FindObjectOfType<Camera>();
            }

            PlayerNickNamesContainer = transform.FindChild("PlayerNickNamesContainer*").GetComponent<Transform>();
            nickNamePrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/HUD/NickName");
            
        }

        public void ShowPlayers()
        {
            
            // This value is used only as list capacity; the lists are created on the first call,
            // and later calls append to them.
            int playersTotalCount = model.PlayersCount * model.TeamsCount;
            if(playerGameObjects == null)
            {
                playerGameObjects = new List<GameObject>(playersTotalCount);
                playerNickNameObjects = new List<NickName>(playersTotalCount);
            }

            for(uint teamId = 1; teamId <= model.TeamsCount; teamId++)
            {
                for (int i = 0; i < model.PlayersInfo[teamId].Count; i++)
                {
                    // Players are numbered across teams. With PlayersCount 5, player index 0 of
                    // team 2 gets id 6 and looks for "Spawn 6"; if no such spawn exists, the
                    // player is skipped silently.
                    int playerId = ((int) (teamId - 1) * model.PlayersCount) + i + 1;

                    GameObject spawn = GameObject.Find("Spawn " + playerId);
                    if (spawn != null)
                    {
                        GameObject go = new GameObject("Player_" + playerId);
                        
                        go.transform.position = spawn.transform.position;
                        go.transform.rotation = spawn.transform.rotation;

                        SkinAnimationLoader animLoader = go.AddComponent<SkinAnimationLoader>();
                        animLoader.applyRootMotion = true;

                        animLoader.ItemName = "default";
                        
                        SkinModelLoader skinLoader = go.AddComponent<SkinModelLoader>();
                        skinLoader.ItemName = model.PlayersInfo[teamId][i].skin;

                        
                        foreach (MatchResultModel.PlayerInfo.Item item in model.PlayersInfo[teamId][i].items)
                        {
                            // Weapons are skipped, and every other item gets its own clothes
                            // loader component.
                            if (item.slot != EquipmentSlot.PrimaryWeapon && item.slot != EquipmentSlot.SecondaryWeapon)
                            {
                                ThirdPersonClothesLoader clothesLoader = go.AddComponent<ThirdPersonClothesLoader>();
                                string changeName = null;
                                // For body gear and pants, the loader first gets a fixed item name
                                // and switches to the real name in OnClothesCreated. Items in
                                // other slots load their own name directly.
                                switch (item.slot)
                                {
                                    case EquipmentSlot.BodyGear:
                                        changeName = "mcset_tribalwarrior_torso";
                                        break;
                                    case EquipmentSlot.Pants:
                                        changeName = "mcset_tribalwarrior_legs";
                                        break;
                                }
                                if (!string.IsNullOrEmpty(changeName))
                                {
                                    // Copied into a local so the callback uses this item's name.
                                    string itemName = item.name;
                                    clothesLoader.OnClothesCreated += (loader) =>
                                    {
                                        loader.ItemName = itemName;
                                    };
                                    clothesLoader.ItemName = changeName;
                                }
                                else clothesLoader.ItemName = item.name;
                            }
                        }
                        

                        playerGameObjects.Add(go);
                    
                        // The label sits 1.8 units above the spawn and is converted to screen
                        // space once, so it does not follow later camera movement.
                        float height = 1.8f;
                        Vector3 worldPos = spawn.transform.position + new Vector3(0, height, 0);
                        NickName nickName = new NickName { gameObject = CreateNickName(model.PlayersInfo[teamId][i].name, worldPos), worldPos = worldPos };
                        playerNickNameObjects.Add(nickName);

                        // Cycles by index: indices 0, 1 and 2 give 1, 2 and 3, and indices 3 and 4
                        // give 1 and 2.
                        int animId;
                        if (i + 1 <= 3)
                            animId = i + 1;
                        else
                            animId = i - 2;
                        // The value is negated for the losing side. For example, when the player's
                        // team lost, that team gives true != false, so its values become -1 to -3,
                        // while the other team stays positive.
                        if((teamId == MatchResultModel.PlayerTeamId) != MatchResultModel.Win)
                            animId *= -1;

                        StartCoroutine(PlayEndGameCharacterAnimation(go.transform, animId));
                        
                    }
                }
            }
            
        }

        /// <summary>
        /// Instantiates the label prefab, parents it to the container, moves it to the camera's
        /// screen point for the world position and sets its text.
        /// </summary>
        private GameObject CreateNickName(string nickName, Vector3 position)
        {
            GameObject temp = GameObject.Instantiate(this.nickNamePrefab);
            Vector3 screenPos = cam.WorldToScreenPoint(position);
            RectTransform changed = temp.GetComponent<RectTransform>();
            changed.SetParent(PlayerNickNamesContainer);
            changed.position = screenPos;
            changed.GetComponent<Text>().text = nickName;
            return temp;
        }

        /// <summary>
        /// Polls at each frame's end until a child named Skin exists, then sets the Animator's
        /// winCondition integer. If Skin never appears, the coroutine keeps polling for as long as
        /// the object lives, and a Skin without an Animator throws here.
        /// </summary>
        private IEnumerator PlayEndGameCharacterAnimation(Transform tr, int animationType)
        {
            Transform skinTr = tr.Find("Skin");
            while(skinTr == null)
            {
                yield return new WaitForEndOfFrame();
                skinTr = tr.Find("Skin");
            }

            skinTr.GetComponent<Animator>().SetInteger("winCondition", animationType);
        }

        /// <summary>
        /// Pairs a label object with the world point it was placed from.
        /// </summary>
        class NickName
        {
            public Vector3 worldPos;
            public GameObject gameObject;
        }
    }
}
