/*
 * Turns a horizontal ScrollRect into paged scrolling that settles on one child of its content per
 * page. Start records the content's local position for each page by setting
 * horizontalNormalizedPosition to i/(n-1), moves to the starting page, and wires the optional next
 * and previous buttons. When a drag is released, the drag handlers either step one page (a fast
 * swipe) or snap to the nearest recorded position. Update then lerps the content there. Every page
 * change updates the pagination toggles and passes a one-based page number to UIManager's SceneUI.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace UnityEngine.UI.Extensions
{  
	[AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]
	[RequireComponent (typeof(ScrollRect))]
	public class HorizontalScrollSnap : MonoBehaviour, IEventSystemHandler,IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		private Transform _screensContainer;
		private bool _fastSwipeTimer = false;
		private int _fastSwipeCounter = 0;
		/// <summary>
		/// Counted in frames, not seconds: Update counts frames during a drag, so a release within
		/// 30 frames can count as a fast swipe.
		/// </summary>
		private int _fastSwipeTarget = 30;
		private int _screens = 1;
		/// <summary>
		/// One-based; Start converts it to a zero-based normalized position.
		/// </summary>
		private int _startingScreen = 1;
		/// <summary>
		/// Set on release so that the next OnDrag calls OnBeginDrag itself.
		/// </summary>
		private bool _startDrag = true;

		private Vector3 _startPosition = new Vector3 ();

		private ScrollRect _scroll_rect;
		private Vector3 _lerp_target;
		private bool _lerp;
		private System.Collections.Generic.List<Vector3> _positions;
		/// <summary>
		/// The content's offsetMax.x, which CurrentScreen uses as the full scroll width.
		/// </summary>
		private int _containerSize;

		[Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
		public GameObject Pagination;
		[Tooltip("Button to go to the next page. (optional)")]
		public GameObject NextButton;
		[Tooltip("Button to go to the previous page. (optional)")]
		public GameObject PrevButton;
		public bool UseFastSwipe = true;
		/// <summary>
		/// Minimum horizontal travel, in local units, for a quick drag to count as a page step.
		/// </summary>
		public int FastSwipeThreshold = 100;



		/// <summary>
		/// The page index captured at drag start. NextScreenCommand and PrevScreenCommand step from
		/// this page, not from where the drag ended.
		/// </summary>
		private int _currentScreen;
		private bool fastSwipe = false;

		// Use this for initialization
		void Start () 
		{   
			_scroll_rect = gameObject.GetComponent<ScrollRect>();
			_screensContainer = _scroll_rect.content;			
			DistributePages();

			_screens = _screensContainer.childCount;

			_lerp = false;
			_positions = new System.Collections.Generic.List<Vector3>();
			if (_screens > 0) 
			{			
				for (int i = 0; i < _screens; i++) 
				{
					// Example: 5 pages give normalized positions 0, 0.25, 0.5, 0.75 and 1. Max
					// keeps a single page from dividing by zero.
					_scroll_rect.horizontalNormalizedPosition = (float)i / (float)Mathf.Max(_screens-1, 1);
					_positions.Add(_screensContainer.localPosition);

				}
			}

			// With the default starting page of 1, this gives normalized position 0, the first
			// page.
			_scroll_rect.horizontalNormalizedPosition = (float)(_startingScreen-1) / (float)Mathf.Max(_screens - 1, 1);
			
			
			_containerSize = (int)_screensContainer.gameObject.GetComponent<RectTransform>().offsetMax.x;


			ChangeBulletsInfo(CurrentScreen());
			
			// if we have a next and previous buttons then wire them up
			if (NextButton)
			{
				NextButton.GetComponent<Button>().onClick.AddListener(() => {
					NextScreen();
				});			
			}
			if (PrevButton)
			{
				PrevButton.GetComponent<Button>().onClick.AddListener(() => {
					PreviousScreen();
				});
			}
		}

        void Update()
        {
            if (_lerp)
            {
                // Each frame moves 7.5 times deltaTime of the remaining distance, so the motion
                // eases out.
                _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _lerp_target, 7.5f * Time.deltaTime);
                // Within 0.01 the lerp stops and the settled page is reported; the bullets were
                // already updated once within 10 units.
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 0.01f)
                {
                    _lerp = false;
					HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(CurrentScreen() + 1);
                }
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 10)
                {
					ChangeBulletsInfo(CurrentScreen());
                }
            }
            if (_fastSwipeTimer)
            {
                _fastSwipeCounter++;
            }
        }

		public void NextScreen()
		{
			int curScreen = CurrentScreen();
			int nextScreen = curScreen + 1;
            // Never steps past the last page. _positions is indexed zero-based, while SceneUI gets
            // nextScreen + 1.
            if (curScreen < _screens-1)
            {
                _lerp = true;
                _lerp_target = _positions[nextScreen];
				HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(nextScreen + 1);
                ChangeBulletsInfo(nextScreen);
            }
		}
		
		public void PreviousScreen()
		{
            if (CurrentScreen() > 0)
            {
                _lerp = true;
                _lerp_target = _positions[CurrentScreen() - 1];
				HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(CurrentScreen());
                ChangeBulletsInfo(CurrentScreen() - 1);
            }          
		}
		/// <summary>
		/// screen must be between 1 and the page count, because screen minus one indexes
		/// _positions.
		/// </summary>
		public void ShowScreen(int screen)
		{
			int realScreen = screen - 1;
            _lerp = true;
            _lerp_target = _positions[realScreen];
			HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(screen);
            ChangeBulletsInfo(realScreen);
		}
		
		private void NextScreenCommand()
		{
            if (_currentScreen < _screens - 1)
            {
                _lerp = true;
                _lerp_target = _positions[_currentScreen + 1];
				HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(_currentScreen + 2);

                ChangeBulletsInfo(_currentScreen + 1);
            }           
		}
		
		private void PrevScreenCommand()
		{
            if (_currentScreen > 0)
            {
                _lerp = true;
                _lerp_target = _positions[_currentScreen - 1];
				HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(_currentScreen);

                ChangeBulletsInfo(_currentScreen - 1);
            }
		}
		private Vector3 FindClosestFrom(Vector3 start, System.Collections.Generic.List<Vector3> positions)
		{
			Vector3 closest = Vector3.zero;
			float distance = Mathf.Infinity;

			foreach (Vector3 position in _positions) {             
				if (Vector3.Distance(start, position) < distance) {                  
					distance = Vector3.Distance(start, position);
					closest = position;
				}
			}
			return closest;
		}
		
		
		/// <summary>
		/// Example: _containerSize 400, 4 pages and |offsetMin.x| 250 give 250/400*4 = 2.5,
		/// truncated to page 2. Clamping to 1..399 keeps the result between 0 and 3.
		/// </summary>
		public int CurrentScreen()
		{
			
			// call this function to work out which screnshot is the closest to the centre of the scroll view and thus should be the one displayed
			float absPoz = Math.Abs (_screensContainer.gameObject.GetComponent<RectTransform> ().offsetMin.x);
			absPoz = Mathf.Clamp (absPoz, 1, _containerSize-1);
			float calc = (absPoz / _containerSize) * _screens;
			return (int)calc;		

		}

		private void ChangeBulletsInfo(int currentScreen)
		{
			if (Pagination) {
		
				// Toggles are matched to pages by child order, and only the child at index
				// currentScreen is turned on.
				for (int i = 0; i< Pagination.transform.childCount; i++) {
					Pagination.transform.GetChild (i).GetComponent<Toggle> ().isOn = (currentScreen == i) ? true : false;
				}
			}

		}

		private void DistributePages()
		{

		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_startPosition = _screensContainer.localPosition;
			_fastSwipeCounter = 0;
			_fastSwipeTimer = true;
			_currentScreen = CurrentScreen();
		}
		
		public void OnEndDrag(PointerEventData eventData)
		{
			_startDrag = true;
			
			// A ScrollRect with horizontal scrolling off does nothing on release.
			if (_scroll_rect.horizontal) {
				if (UseFastSwipe) {
					fastSwipe = false;
					_fastSwipeTimer = false;
					
					// Both conditions must hold: at most 30 frames, and more than
					// FastSwipeThreshold of travel.
					if (_fastSwipeCounter <= _fastSwipeTarget) {
						if (Math.Abs (_startPosition.x - _screensContainer.localPosition.x) > FastSwipeThreshold) {
							fastSwipe = true;
						} 
						
						
					}
					
					if (fastSwipe) {
						
						// Content that moved left (start x greater than the current x) means the
						// user swiped toward the next page.
						if (_startPosition.x - _screensContainer.localPosition.x > 0) {
							NextScreenCommand ();
						} else {
							PrevScreenCommand ();
						}
						
					} else {
						_lerp = true;
						_lerp_target = FindClosestFrom (_screensContainer.localPosition, _positions);
					}
				}else{
					_lerp = true;
					_lerp_target = FindClosestFrom (_screensContainer.localPosition, _positions);
				}
			}
		}
		
		public void OnDrag(PointerEventData eventData)
		{
			// Any drag stops a snap in progress so the content follows the finger.
			_lerp = false;
			
			if (_startDrag) {
				OnBeginDrag (eventData);
				_startDrag = false;
			}
		}
	}
}
