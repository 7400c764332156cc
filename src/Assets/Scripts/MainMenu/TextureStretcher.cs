/*
 * Stretches this object every frame so it spans from a bottom to a top marker and from a left to a
 * right marker. Start turns the component off if there is no renderer or neither marker pair is
 * complete. Otherwise it records the renderer's size at unit scale and moves the object to the top
 * and left markers. Update then sets each local scale axis to the marker distance divided by that
 * size.
 */
using UnityEngine;

public class TextureStretcher : MonoBehaviour
{    
    public Transform topObjTr;
    public Transform bottomObjTr;    
    public Transform leftObjTr;
    public Transform rightObjTr;
    
    private bool _verticalStretch;
    private bool _horizontalStretch;
    private Vector2 _thisTextureSize;
    private Transform _thisTransform;
    private Vector3 _scale;

    private void Start()
    {        
        if (GetComponent<Renderer>() == null)
        {
            if (Debug.isDebugBuild) Debug.Log("This object is unsuitable for texture stretching! At " + Time.time);
            enabled = false;
            return;
        }        
        _verticalStretch = topObjTr != null && bottomObjTr != null;        
        _horizontalStretch = leftObjTr != null && rightObjTr != null;        
        if (!_verticalStretch && !_horizontalStretch)
        {
            if (Debug.isDebugBuild) Debug.Log("No stretching is needed! At " + Time.time);
            enabled = false;
            return;
        }

        _thisTransform = transform;
        // Resetting to unit scale before reading bounds makes the stored size the unscaled one
        // that Update divides by.
        _thisTransform.localScale = Vector3.one;
        _thisTextureSize = new Vector2(GetComponent<Renderer>().bounds.size.x,
                                       GetComponent<Renderer>().bounds.size.y);
        _scale = _thisTransform.position;

        if (_verticalStretch)
        {           
            _scale.y = topObjTr.position.y;                        
        }
        if (_horizontalStretch)
        {           
            _scale.x = leftObjTr.position.x;            
        }
        _thisTransform.position = _scale;
    }

    private void Update()
    {
        _scale = _thisTransform.localScale;

        if (_verticalStretch)
        {            
            // Example: markers at y 5 and -3 with a texture 2 units tall give a y scale of 4.
            _scale.y = (topObjTr.position.y - bottomObjTr.position.y) / _thisTextureSize.y;            
        }

        if (_horizontalStretch)
        {            
            _scale.x = (rightObjTr.position.x - leftObjTr.position.x) / _thisTextureSize.x;            
        }        
        
        _thisTransform.localScale = _scale;
    }
}
