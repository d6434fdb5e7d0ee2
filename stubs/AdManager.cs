// Stands in for the ad service: there is no ad network, so a video is "available", shows nothing and never completes.
using System;

public static class AdManager
{
	// A test may set it false: then no video is available.
	public static bool videoAvailable = true;

	// What the ad network would call once a video was watched.
	static Action rewardVideoCompletion;

	public static bool ShowRewardedVideo()
	{
		return videoAvailable;
	}

	public static void RegisterRewardVideoCompletion(Action completion)
	{
		rewardVideoCompletion = completion;
	}

	public static void UnRegisterRewardVideoCompletion()
	{
		rewardVideoCompletion = null;
	}
}
