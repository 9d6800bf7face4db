/*
 * Drives a power-up bar's display. SetFillPercentage turns a 0–100 value into the fill object's
 * horizontal scale. The thumbnail setters swap the texture on the thumbnail object's material to
 * show which power is active.
 */
using UnityEngine;

public class PowerBar : MonoBehaviour {

	public GameObject m_fill;
	public float m_heightWhenFull;
	public GameObject m_thumnail;
	public Texture2D m_flyingPowerThumbnailImage;
	public Texture2D m_magnetPowerThumbnailImage;
	public Texture2D m_fastRunPowerThumbnailImage;
	public Texture2D m_2XScoringPowerThumbnailImage;
	
	private Transform m_fillTransform;
	
	/// <summary>
	/// Only the x scale changes; y and z keep their current values. Example: percentage 50 with
	/// m_heightWhenFull 2 gives an x scale of 50 * 2 / 100 = 1.
	/// </summary>
	public void SetFillPercentage(float percentage)
	{
		// The fill transform is looked up on first use and then reused on later calls.
		if( m_fillTransform == null )
		{
			m_fillTransform = m_fill.transform;
		}
		
		m_fillTransform.localScale = new Vector3( percentage * m_heightWhenFull/100f, m_fillTransform.localScale.y, m_fillTransform.localScale.z);
	}
	
	public void SetFlyingPowerThumbnail()
	{
		// Each setter changes only the main texture of the thumbnail's material, so the last
		// setter called wins.
		m_thumnail.renderer.material.mainTexture = m_flyingPowerThumbnailImage;
	}
	
	public void SetMagnetPowerThumbnail()
	{
		m_thumnail.renderer.material.mainTexture = m_magnetPowerThumbnailImage;
	}
	
	public void Set2XScoringPowerThumbnail()
	{
		m_thumnail.renderer.material.mainTexture = m_2XScoringPowerThumbnailImage;
	}
	
	public void SetFastRunThumbnail()
	{
		m_thumnail.renderer.material.mainTexture = m_fastRunPowerThumbnailImage;
	}
}
