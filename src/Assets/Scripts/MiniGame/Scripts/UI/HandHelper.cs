/*
 * Drives a hand sprite that loops through three hints by fading its material alpha: sliding
 * sideways from the character, pointing at the character, and pressing a random mini-game button.
 * InitHand reads the character category and button container, then starts ShowHand, which waits
 * delayTime, places the hand and sets _fadeDirection to 1. Update then advances the current
 * HandState frame by frame and, when a hint ends, picks the next state and restarts ShowHand.
 * STAYING characters alternate OnPers and OnButton; others run Move, OnPers, Move, OnButton, Move
 * and so on. StopHand halts the loop and hides the hand.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame
{
    public class HandHelper : MonoBehaviour
    {
        public GameObject hand;
        public float moveSpeed;
        public float delayTime;

        /// <summary>
        /// World-space corners of the main camera's view, filled by CalcStageSize in InitHand; Move
        /// placement and the edge test read them.
        /// </summary>
        private CustomScreen.StageSize _stage;

        /// <summary>
        /// 1 fades the hand in, -1 fades it out, 0 holds; in Move the hand also slides only while
        /// this is non-zero.
        /// </summary>
        private int _fadeDirection = 0;
        /// <summary>
        /// Current alpha, tracked here and written into _handMat on each change rather than read
        /// back from the material.
        /// </summary>
        private float _handAlpha;

        private Material _handMat;
        private HandState _handState;

        private MiniGameBtn _miniGameBtn;
        private IEnumerator _workingCor;
        private ECategory characterCateg;
        private int _index = -1;
        private Vector2 _direction = Vector2.zero;
        /// <summary>
        /// The hint just finished; Move's edge branch uses it to alternate between OnButton and
        /// OnPers hints.
        /// </summary>
        private HandState _prevHandState = HandState.none;

        /// <summary>
        /// Needs a CharacterData on this object whose buttonContainer holds a MiniGameBtn, and a
        /// Renderer on hand; stopping coroutines first keeps a repeated call from running two
        /// loops.
        /// </summary>
        public void InitHand()
        {
            StopAllCoroutines();
            _stage.CalcStageSize();
            characterCateg = gameObject.GetComponent<CharacterData>().category;

            _handAlpha = hand.GetComponent<Renderer>().material.color.a;
            // Renderer.material gives this renderer its own material instance, so the alpha
            // changes do not reach other objects sharing the material.
            _handMat = hand.GetComponent<Renderer>().material;

            // STAYING characters never slide, so they start with the pointing hint.
            if (characterCateg == ECategory.STAYING)
                _handState = HandState.OnPers;
            else
                _handState = HandState.Move;

            _miniGameBtn = gameObject.GetComponent<CharacterData>().buttonContainer.gameObject.GetComponent<MiniGameBtn>();
            
            _workingCor = ShowHand();
            StartCoroutine(_workingCor);
        }

        /// <summary>
        /// Stopping all coroutines also cancels any pending 1.1 s callbacks and a ShowHand still
        /// waiting, so nothing restarts the loop; state none makes Update skip every branch.
        /// </summary>
        public void StopHand()
        {
            StopAllCoroutines();

            if(_handAlpha != 0)
            {
                _handMat.color = new Color(
                    _handMat.color.r,
                    _handMat.color.g,
                    _handMat.color.b,
                    _handAlpha = 0f);
            }
            
            _fadeDirection = 0;
            _handState = HandState.none;
            // Each stop lengthens the wait before the next ShowHand by 0.3 s, so after two stops a
            // delayTime of 1 becomes 1.6.
            delayTime += 0.3f;
        }

        /// <summary>
        /// Only places the hand and starts the fade; Update plays the hint itself. Clearing _index
        /// makes the next OnButton hint pick a new random button.
        /// </summary>
        private IEnumerator ShowHand()
        {
            yield return new WaitForSeconds(delayTime);

            float distanceToLeft = Vector2.Distance(transform.position, _stage.LeftBottomBorder);
            float distanceToRight = Vector2.Distance(transform.position, _stage.RightTopBorder);

            if (_handState == HandState.Move)
            {
                float xPos = 0;
                // When the character is farther from the left-bottom corner than from the
                // right-top one, the hand starts at the left edge of the character's combined
                // renderer bounds and Update slides it left, toward the farther side; otherwise it
                // starts at the right edge and slides right.
                if (distanceToLeft >= distanceToRight)
                    xPos = transform.position.x - CustomScreen.GetBounds(transform).size.x / 2;
                else if (distanceToLeft < distanceToRight)
                    xPos = transform.position.x + CustomScreen.GetBounds(transform).size.x / 2;

                hand.transform.position = new Vector3(
                    xPos,
                    transform.position.y,
                    -1100);
            }
            else
            {
                // OnPers and OnButton start from the character's centre; for OnButton, Update then
                // moves the hand onto a button.
                hand.transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y,
                    -1100);
            }

            _fadeDirection = 1;
            _index = -1;

        }

        /// <summary>
        /// Alpha steps are per frame, not per second: fading in by 0.05 from 0 takes 20 frames,
        /// fading out by 0.02 takes 50.
        /// </summary>
        private void Update()
        {
            if(_handState == HandState.Move)
            {
                
                // Recomputed every frame from the character's current position, so a character
                // that moves can flip the slide direction mid-hint.
                float distanceToLeft = Vector2.Distance(transform.position, _stage.LeftBottomBorder);
                float distanceToRight = Vector2.Distance(transform.position, _stage.RightTopBorder);

                if (_fadeDirection == 1)
                {
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha += 0.05f);

                    // Move has no pause at full alpha: the hand turns straight to fading out while
                    // it keeps sliding.
                    if (_handAlpha >= 1f)
                        _fadeDirection = -1;
                }

                if (_fadeDirection != 0)
                {
                    if (distanceToLeft >= distanceToRight)
                        hand.transform.Translate(Vector3.left * Time.deltaTime * moveSpeed);
                    else if (distanceToLeft < distanceToRight)
                        hand.transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
                }

                if (_fadeDirection == -1)
                {
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha -= 0.02f);
                }

                // The slide ends once the hand is within 150 units of either side of the view,
                // whatever its alpha; the hand is hidden and the next hint queued.
                if (hand.transform.position.x >= _stage.RightTopBorder.x - 150f || hand.transform.position.x <= _stage.LeftBottomBorder.x + 150f)
                {
                    _fadeDirection = 0;
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha = 0f);

                    // After a pointing hint the slide leads to a button hint, and after anything
                    // else to a pointing hint, which yields the Move, OnPers, Move, OnButton
                    // cycle.
                    if (_prevHandState == HandState.OnPers)
                    {
                        _handState = HandState.OnButton;
                        _prevHandState = HandState.Move;

                        _workingCor = ShowHand();
                        StartCoroutine(_workingCor);
                    }
                    else
                    {
                        _handState = HandState.OnPers;
                        _prevHandState = HandState.Move;

                        _workingCor = ShowHand();
                        StartCoroutine(_workingCor);
                    }
                }
            }  
            else if (_handState == HandState.OnButton)
            {
                if (_fadeDirection == 1)
                {
                    // -1 means no button is chosen yet for this hint; at least one entry must
                    // exist in _instBtns.
                    if (_index == -1)
                    {
                        _index = Random.Range(0, _miniGameBtn._instBtns.Count);
                        hand.transform.position = new Vector3(
                            _miniGameBtn._instBtns[_index].transform.position.x,
                            _miniGameBtn._instBtns[_index].transform.position.y,
                            -2424);
                    }

                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha += 0.05f);
                    

                    // At full alpha the hand presses the chosen button through its Touch method,
                    // holds for 1.1 s, then resets that button and fades out.
                    if (_handAlpha >= 1f)
                    {
                        _fadeDirection = 0;
                        _miniGameBtn._instBtns[_index].GetComponent<ButtonWidgetMG>().Invoke("Touch", 0f);
                        StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.1f, () =>
                        {
                            _miniGameBtn.ResetState(_index);
                            _fadeDirection = -1;
                        }));
                    }
                } 
                else if (_fadeDirection == -1)
                {
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha -= 0.05f);

                    if (_handAlpha <= 0)
                    {
                        _fadeDirection = 0;

                        // A button hint is followed by pointing for STAYING characters and by a
                        // slide for the rest.
                        if (characterCateg == ECategory.STAYING)
                            _handState = HandState.OnPers;
                        else
                            _handState = HandState.Move;
                        
                        Debug.Log("isMove == -1");
                        _prevHandState = HandState.OnButton;

                        _workingCor = ShowHand();
                        StartCoroutine(_workingCor);
                    }
                }
            } 
            else if (_handState == HandState.OnPers)
            {
                if (_fadeDirection == 1)
                {
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha += 0.05f);

                    // Holds the pointing pose for 1.1 s before fading out.
                    if (_handAlpha >= 1f)
                    {
                        _fadeDirection = 0;
                        StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.1f, () =>
                        {
                            _fadeDirection = -1;
                        }));
                    }
                }
                else if (_fadeDirection == -1)
                {
                    _handMat.color = new Color(
                        _handMat.color.r,
                        _handMat.color.g,
                        _handMat.color.b,
                        _handAlpha -= 0.05f);

                    if (_handAlpha <= 0)
                    {
                        _fadeDirection = 0;

                        // STAYING characters go from pointing to a button hint; others go back to
                        // sliding.
                        if (characterCateg == ECategory.STAYING)
                            _handState = HandState.OnButton;
                        else
                            _handState = HandState.Move;

                        _prevHandState = HandState.OnPers;

                        _workingCor = ShowHand();
                        StartCoroutine(_workingCor);
                    }
                }
            } 
        }
    }
}
