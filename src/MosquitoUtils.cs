/*
 * Static helpers for uGUI and screen work, with no state of their own. They test whether an object
 * is on screen through Camera.main, fade buttons, and enable or disable buttons together with
 * their child graphics. They also destroy children, check whether touch or mouse input is over UI,
 * and test whether a point lies inside a polygon. Each one needs Camera.main or
 * EventSystem.current to exist when it is called.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MosquitoUtils
{
	/// <summary>
	/// Viewport coordinates run from 0 to the camera rect size. A 0.02 margin on each side means an
	/// object just past the edge still counts as on screen.
	/// </summary>
	public static bool GameObjectOutScreen(Transform obj){
		
		float height = Camera.main.rect.height;
		float width = Camera.main.rect.width;
		
		Vector2 pos = Camera.main.WorldToViewportPoint(obj.position);
		return (pos.x < -0.02f || pos.x > width + 0.02f || pos.y < -0.02f || pos.y > height + 0.02f);
	}

	/// <summary>
	/// Strictly inside with no margin, so a point exactly on an edge is neither in screen here nor
	/// out of screen above.
	/// </summary>
	public static bool GameObjectInScreen(Transform obj){
		
		float height = Camera.main.rect.height;
		float width = Camera.main.rect.width;
		
		Vector2 pos = Camera.main.WorldToViewportPoint(obj.position);
		return (pos.x > 0 && pos.x < width && pos.y > 0 && pos.y < height);
	}

	//btn动画 startAlpha-endAlpha 过渡alpha   time过渡时间
	public static void BtnFadeIn(GameObject target , float startAlpha , float endAlpha , float time){

		// The first CrossFadeAlpha, with duration 0, snaps each Graphic to startAlpha. The second
		// then fades from there over time, ignoring timeScale.
		Component[] cpts = target.GetComponentsInChildren<Component>();
		foreach (Component cpt in cpts) {   
			
			if(cpt is Graphic){
				(cpt as Graphic).CrossFadeAlpha(startAlpha , 0 , true);
				(cpt as Graphic).CrossFadeAlpha(endAlpha , time , true);
			}
		}
	}

	// disable btn green to gray 
	public static void BtnDisable (GameObject btn , Color disableColor) {

		// btn itself must have a Button. Every Button found gets disabledColor, while each Text
		// and Image is tinted directly.
		btn.GetComponent<Button>().interactable = false;
		Component[] cpts = btn.GetComponentsInChildren<Component>();
		foreach (Component cpt in cpts) {   

			if (cpt is Button) {
					
				ColorBlock cb = (cpt as Button).colors;
				cb.disabledColor = disableColor;
				(cpt as Button).colors = cb;	
			}
			if(cpt is Text){
				(cpt as Text).color = disableColor;
			}
			if(cpt is Image){
				(cpt as Image).color = disableColor;
			}

		}
	}

	// available btn gary to green
	public static void BtnAvailable(GameObject btn , Color normalColor){

		btn.GetComponent<Button>().interactable = true;
		Component[] cpts = btn.GetComponentsInChildren<Component>();
		foreach (Component cpt in cpts) {   
			
			if(cpt is Button){ 
				ColorBlock cb = (cpt as Button).colors;
				cb.normalColor = normalColor;
				(cpt as Button).colors = cb;	
			}
			if(cpt is Text){
				(cpt as Text).color = normalColor;
			}
			if(cpt is Image){
				(cpt as Image).color = normalColor;
			}
			
		}
	}
	
	public static void ClearChild (Transform parent) {
		int count = parent.childCount;
		// The count is taken once and Destroy is deferred to the end of the frame, so the indices
		// stay valid for the whole loop.
		for (int i = 0; i < count; i++) {
			GameObject go = parent.GetChild (i).gameObject;
			UnityEngine.Object.Destroy (go);
		}
	}
	
	public static bool IsPointerOverGameObject() 
	{
		bool result = false;
		// With touch input, each active touch is checked by its fingerId, and ended or canceled
		// touches are skipped.
		if (EventSystem.current.currentInputModule is TouchInputModule) 
		{
			for (int i = 0; i < Input.touchCount; ++i) 
			{
				Touch touch = Input.touches[i];
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					continue;
				if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId)) 
				{
					result = true;
					break;
				}
			}
		}
		else
		{
			result = EventSystem.current.IsPointerOverGameObject();
		}
		return result;
	}
	
	/// <summary>
	/// Even-odd ray casting counts how many polygon edges cross a ray to the right of pCur; an odd
	/// count means inside. The last point wraps to the first and z is ignored. Example: square
	/// (0,0),(2,0),(2,2),(0,2) with pCur (1,1). Only edge (2,0)-(2,2), at x=2, lies right of it, so
	/// the count is 1 and the point is inside.
	/// </summary>
	public static bool PtInAnyRect(Vector3 pCur, params Vector3[] points)
	{
		int polySides = points.Length;
		int counter = 0;
		for (int i = 0; i < polySides; i++) 
		{
			Vector2 p1 = points[i];
			Vector2 p2 = points[(i + 1) % polySides];
			// Horizontal edges are skipped, which also keeps the division below from dividing by
			// zero.
			if (p1.y == p2.y ||
			    pCur.y < Mathf.Min(p1.y, p2.y) ||
			    pCur.y > Mathf.Max(p1.y, p2.y))
				continue;
			double x = (pCur.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;
			if (x > pCur.x)
				counter++;
		}
		return ((counter % 2) == 1);
	}
}
