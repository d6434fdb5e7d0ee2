using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeInFadeOut : MonoBehaviour
{
	public Image overlay;
	public Action OnFadeInComplete;

	public void FadeIn()
	{
		overlay.gameObject.SetActive(true);
		Color color = overlay.color;
		DOTween.To(alpha =>
		{
			color.a = alpha;
			overlay.color = color;
		}, 0f, 1f, 1f).OnComplete(() =>
		{
			// Read at the end, as callers assign it after starting the fade.
			if (OnFadeInComplete != null)
			{
				OnFadeInComplete();
			}
		});
	}
}
