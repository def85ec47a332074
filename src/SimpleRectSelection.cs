/*
 * An Image that draws nothing: geometry, material and mask updates are empty overrides. Every
 * raycast location is accepted, so the rect catches pointer events while staying invisible.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



public class SimpleRectSelection : Image
{

	// Update is called once per frame
	void Update ()
	{
  
    }

    /// <summary>
    /// Returning true skips any per-pixel alpha test, so every point the raycaster checks counts as
    /// a hit.
    /// </summary>
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
         return true;
    }


    protected override void OnFillVBO(List<UIVertex> vbo)
    {

    }

    protected override void UpdateGeometry()
    {
        
    }

    protected override void UpdateMaterial()
    {
       
    }

    public override void ParentMaskStateChanged()
    {
 
    }

}
