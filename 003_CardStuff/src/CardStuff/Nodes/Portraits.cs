/*
 * Builds, once, a shared lookup from card base id to portrait art, preferring animated sprite
 * frames and falling back to a static atlas texture. Load scans the base ids of cards with quality
 * modifier 0, plus three extra ids, and stores the result in Instance; later calls keep the first
 * result. Each id must occur only once in the scan, since Dictionary.Add throws on a repeated key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Godot;

namespace CardStuff.Nodes {
  public class Portraits {
    public readonly IDictionary<String, AtlasTexture> P;
    public readonly IDictionary<String, SpriteFrames> AP;

    public static Portraits Instance;

    public Portraits(IDictionary<String, AtlasTexture> P, IDictionary<String, SpriteFrames> AP) {
      this.P = P;
      this.AP = AP;
    }

    public static void Load() {
      if (Instance == null) {
        Dictionary<String, SpriteFrames> AP = new Dictionary<string, SpriteFrames>();
        var P = new Dictionary<String, AtlasTexture>();

        foreach (var id in CardStuff.Card.CardRepository.GetAllCardIDs()
          .Where((c) => c.QualityModifier == 0)
          .Select((c) => c.BaseID)
          .Append("rogueUnknown")
          .Append("mageUnknown")
          .Append("emerald")
        ) {
          var animatedPath = $"res://assets/SpriteFrames/{id}.tres";
          if (ResourceLoader.Exists(animatedPath)) {
            var animatedTexture = ResourceLoader.Load<SpriteFrames>(animatedPath);
            if (animatedTexture != null) {
              AP.Add(id, animatedTexture);
              continue;
            }
          }

          var path = $"res://assets/TexturePacker/pa.sprites/{id}.tres";
          if (ResourceLoader.Exists(path)) {
            var texture = ResourceLoader.Load<AtlasTexture>(path);
            if (texture != null) {
              P.Add(id, texture);
            }
          }
        }

        // The captured variants reuse the same animations as rogue and mage.
        if (AP.ContainsKey("rogue")) {
          AP["rogueCaptured"] = AP["rogue"];
        }
        if (AP.ContainsKey("mage")) {
          AP["mageCaptured"] = AP["mage"];
        }

        Instance = new Portraits(P, AP);
      }
    }
  }
}
