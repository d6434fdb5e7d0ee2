/*
 * Adds a coroutine form of Animation.Play. With useTimeScale false, it moves the clip forward by
 * real elapsed time and samples it every frame, so the clip keeps playing when Time.timeScale is
 * zero.
 */
using UnityEngine;
using System.Collections;

public static class AnimationExtensions {
 
 public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete)
	{
		if(!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0F;
			float _timeAtLastFrame = 0F;
			float _timeAtCurrentFrame = 0F;
			float deltaTime = 0F;
			
			animation.Play(clipName);
			
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while(isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				// normalizedTime is progress divided by clip length; e.g. 0.5 s into a 2 s clip
				// gives 0.25 before Sample applies that pose.
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				
				if(_progressTime >= _currState.length)
				{
					if(_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
					{
						// Looping clips restart from zero and never leave the loop, so onComplete
						// only runs for non-looping clips.
						_progressTime = 0.0f;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			yield return null;
			
			if(onComplete != null)
				onComplete();
		}
		else
		{
			animation.Play(clipName);
		}
	}
}
