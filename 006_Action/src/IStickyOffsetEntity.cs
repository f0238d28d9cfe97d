/*
 * Lets an entity hold, replace or drop an integer sticky offset.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IStickyOffsetEntity{
	StickyOffsetComponent stickyOffset { get; }
	bool hasStickyOffset { get; }

	void AddStickyOffset(int newOffset);
	void ReplaceStickyOffset(int newOffset);
	void RemoveStickyOffset();
}
