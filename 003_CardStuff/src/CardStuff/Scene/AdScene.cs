using Godot;
using System.Collections;

namespace CardStuff.Scene
{
	/// <summary>
	/// Placeholder advertising screen. _Ready sets done right away, so the next frame moves on to
	/// the floor transition.
	/// </summary>
	public class AdScene : Node
	{
		Node MobileAds;

		IDictionary config;

		bool done = false;

		// Called when the node enters the scene tree for the first time.
		public override void _Ready()
		{
			MobileAds = GetNode("/root/MobileAds");
			// Setting done here means the ad callbacks below usually never get a chance to run
			// before the scene changes.
			done = true;
		}

		// Callback function
		private void _on_MobileAds_interstitial_failed_to_load(int error_code)
		{
			Debug($"error loading interstitial ad: {error_code}");
			done = true;
		}

		// Callback function
		private void _on_MobileAds_initialization_complete(int status, string _adapter_name)
		{
			Debug($"Init complete, status: {status}");
			// INITIALIZATION_STATUS.Ready corresponds to an value of 1, and
			// INITIALIZATION_STATUS.NotReady corresponds to a value of 2.
			// INITIALIZATION_STATUS.NotReady means the SDK has not yet been
			// initialized. Any request to the SDK in this state will fail. Possible
			// reasons to be in this state are that AdMob has not been initialized, or
			// that the SDK is still initializing. If the SDK is still initializing,
			// observe and wait for one of the other two callback methods to determine
			// when the SDK is fully initialized.
			if (status != 1)
			{
				Debug("AdMob not initialized, check your configuration");
				done = true;
			}

			Debug($"---------------------------------------------------");
		}
		// Callback function
		private void _on_MobileAds_interstitial_loaded()
		{
			Debug("Interstitial loaded");
			// Shows the ad as soon as it loads. The scene moves on only once it is closed or
			// fails.
			MobileAds.Call("show_interstitial");
		}

		// Callback function
		private void _on_MobileAds_interstitial_closed()
		{
			Debug("Interstitial closed");
			done = true;
		}

		private void Debug(string text_value)
		{
		}

		// Called every frame. 'delta' is the elapsed time since the previous frame.
		public override void _Process(float delta)
		{
			// ChangeScene is called on every frame while done is true, until the scene tree swaps
			// the scene out.
			if(done)
			{
				GetTree().ChangeScene("res://scenes/floor_transition.tscn");
			}
		}
	}
}
