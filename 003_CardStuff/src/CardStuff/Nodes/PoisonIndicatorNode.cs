/*
 * Indicator node that adds nothing to DefaultIndicatorNode's behaviour.
 */
namespace CardStuff.Nodes {
  public class PoisonIndicatorNode : DefaultIndicatorNode { }
}
