/*
 * Animates a sprite object on a timer. Every frameTime seconds it either shows the next sprite on
 * an Image or SpriteRenderer on the same object, or, when m_ScaleX is set, flips the object
 * horizontally instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateFrame : MonoBehaviour {
	private Image m_Image;
	private SpriteRenderer m_Renderer;
	public Sprite[] sprites;
	public float frameTime=.5f;
	private float frameLifeTime;
	private int index;
	private Transform m_Transform;
	[SerializeField]
	private bool m_ScaleX; //是否水平翻转动画
	// Use this for initialization
	void Start () {
		m_Image = this.gameObject.GetComponent<Image>();
		m_Renderer = this.gameObject.GetComponent<SpriteRenderer>();
		index = 0;
		m_Transform = this.gameObject.GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		frameLifeTime+=Time.deltaTime;
		if (frameLifeTime>=frameTime) {
			// Reset to zero rather than reduced by frameTime, so leftover time is dropped and at
			// most one step happens per frame.
			frameLifeTime = 0f;
			if (!m_ScaleX)
			{
				index ++;
				// When not flipping, sprites must not be empty, because it is indexed right after
				// this wrap back to zero.
				if (index >= sprites.Length) {
					index = 0;
				}
				if(m_Image != null)
				{
					m_Image.sprite = sprites[index];
					// SetNativeSize resizes the Image to each frame's sprite size.
					m_Image.SetNativeSize();
				}
				if (m_Renderer != null) {
					m_Renderer.sprite = sprites[index];
				}
			}
			else{
				Vector3 scale= m_Transform.localScale;
				m_Transform.localScale = new Vector3(-scale.x,scale.y,scale.z);
			}
		}
	}
}
