/*
 * Every frame, sets this object's horizontal size to the widest referenced rect plus 100 units,
 * keeping its current anchors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DynamicWidth : MonoBehaviour
{	
	public List<RectTransform> referenceTransform;

    protected RectTransform rectTransform => transform as RectTransform;

    // Update is called once per frame
    void Update ()
    {		
		// Widths 200 and 350 give 450; an empty list makes Max throw.
		var width = referenceTransform.Max(r => r.rect.width) + 100f;
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }
}
