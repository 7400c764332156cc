/*
 * Builds the row of play buttons and tracks which one shows its active look. CreateBtn clones
 * btnPlay into the btn_PlayContainer child, gives each clone randomly drawn textures and stores it
 * in _instBtns; SetBtnState and ResetState then swap each button's btn_play_act and btn_play_pas
 * children and keep isTouch in step.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

namespace MiniGame
{
    public class MiniGameBtn : BaseBehavior
    {
        public GameObject btnPlay;

        public List<Texture> btnActTxtr = new List<Texture>();
        public List<Texture> btnPasTxtr = new List<Texture>();
        public List<Texture> centerTxtr = new List<Texture>();

        [HideInInspector]
        public List<GameObject> _instBtns = new List<GameObject>();
        [HideInInspector]
        public bool isTouch;

        protected override void Awake()
        {
            isTouch = false;
            base.Awake();
        }

        /// <summary>
        /// Buttons sit 180 units apart along x, with y set to the prefab's own sizeDelta.x; the
        /// container width becomes (btnNum - 1) * 180, e.g. 360 for three buttons.
        /// </summary>
        public void CreateBtn(string characterName = "", int btnNum = 1)
        {
            float btnPos = 0;

            GameObject btnContainer = gameObject.FindChild("btn_PlayContainer");

            for (int i = 0; i < btnNum; i++)
            {
                GameObject instBtn = Instantiate(btnPlay);
                instBtn.name = i + "_" + instBtn.name;
                instBtn.transform.parent = btnContainer.transform;
                instBtn.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                instBtn.transform.localPosition = new Vector3(btnPos, instBtn.GetComponent<RectTransform>().sizeDelta.x);
                btnPos += 180f;

                int actInd = 0;
                int centerInd = 0;

                // The same random index serves the active and passive lists and both entries are
                // removed, so btnPasTxtr needs at least as many textures as btnActTxtr and the
                // pairs stay matched; once a list is empty, new buttons keep the prefab's
                // material.
                if (btnActTxtr != null && btnActTxtr.Count != 0)
                {
                    actInd = Random.Range(0, btnActTxtr.Count);
                    SetBtnMaterial(instBtn, "btn_play_act", actInd, btnActTxtr, false);
                    SetBtnMaterial(instBtn, "btn_play_pas", actInd, btnPasTxtr, true);
                }

                if (centerTxtr != null && centerTxtr.Count != 0)
                {
                    centerInd = Random.Range(0, centerTxtr.Count);
                    SetBtnMaterial(instBtn, "monkey", centerInd, centerTxtr, true);
                }

                _instBtns.Add(instBtn);
            }

            btnContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(btnPos - 180, btnContainer.GetComponent<RectTransform>().sizeDelta.y);

            string aniStr = "MG_ShowBtn";

            if (MgCommonUtils.GetAspectRatio(Camera.main) == MageAppAspectRatio.Aspect19by9)
            {
                aniStr = "MG_ShowBtnX";
            }
            else
            {
                aniStr = "MG_ShowBtn";
            }

            Beldero.Utils.Anim.PlayWithSound(gameObject, aniStr);
        }

        /// <summary>
        /// Activation is refused while any button already shows its active child, so only one is
        /// lit at a time; the lit index is kept in _saveIndex and deactivation always targets that
        /// button, whatever index is passed.
        /// </summary>
        public void SetBtnState(int index, bool isActState)
        {
            if (_instBtns == null || _instBtns.Count == 0)
                return;

            if (isActState)
            {
                if (_instBtns.Exists(e => e.FindChild("btn_play_act").activeSelf))
                 return;
            }

            if (isActState)
            {
                _instBtns[index].FindChild("btn_play_act").SetActive(true);
                _instBtns[index].FindChild("btn_play_pas").SetActive(false);

                _saveIndex = index;

                isTouch = true;
            }

            if (!isActState)
            {
                _instBtns[_saveIndex].gameObject.FindChild("btn_play_act").SetActive(isActState);
                _instBtns[_saveIndex].gameObject.FindChild("btn_play_pas").SetActive(!isActState);
                isTouch = false;
            }
        }

        /// <summary>
        /// Unlike SetBtnState(false), this resets the given index rather than the saved one.
        /// </summary>
        public void ResetState(int index)
        {
            _instBtns[index].gameObject.FindChild("btn_play_act").SetActive(false);
            _instBtns[index].gameObject.FindChild("btn_play_pas").SetActive(true);
            isTouch = false;
        }

        private int _saveIndex;

        /// <summary>
        /// Copies the shared material so the prefab's material stays untouched, then removes the
        /// used texture (its first equal entry) so later buttons draw different ones; act children
        /// start hidden, passive and centre ones shown.
        /// </summary>
        private void SetBtnMaterial(GameObject instBtn, string objName, int index, List<Texture> curArr, bool activeParam)
        {
            GameObject curObj = instBtn.FindChild(objName);
            Material oldMat = curObj.GetComponent<MeshRenderer>().sharedMaterial;
            Material curMat = new Material(oldMat);
            curMat.mainTexture = curArr[index];
            curObj.GetComponent<MeshRenderer>().material = curMat;
            curArr.Remove(curArr[index]);
            curObj.SetActive(activeParam);
        }
    }
}
