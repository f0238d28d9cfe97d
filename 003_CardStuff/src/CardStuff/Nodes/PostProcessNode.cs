/*
 * Full-screen post-processing overlay given canvas z index 2000 so it draws above items with a
 * lower z. Its visibility follows the post-processing option each frame unless ForceInvisible
 * hides it. Shader parameters are pushed only when the invariants change, with the screen warp off
 * in portrait mode.
 */
using System;
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes {
  public class PostProcessNode : Control {

    public override void _Ready() {
      VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 2000);
    }

    private int hash;

    public bool ForceInvisible;

    public override void _Process(float delta) {
      var options = OptionsService.GetOrDefault();

      if (options.PostProcessing != Visible) {
        Visible = options.PostProcessing;
      }

      if (ForceInvisible) {
        Visible = false;
      }

      var currentHash = HashCode.Combine(Invariants.Hash);
      if (hash != currentHash) {
				int pixelartScale = Invariants.PixelartScale;
				(Material as ShaderMaterial).SetShaderParam("pixelart_scale", pixelartScale);
				float warpAmount = 0.1f;
				if (Invariants.PortraitMode) {
					warpAmount = 0f;
				}
				(Material as ShaderMaterial).SetShaderParam("warp_amount", warpAmount);
				hash = currentHash;
			}
		}
	}
}
