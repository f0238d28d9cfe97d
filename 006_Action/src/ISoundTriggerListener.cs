/*
 * Callback receiving a game entity and a set of SoundTrigger values.
 */
using Base;
using System.Collections.Generic;

public interface ISoundTriggerListener {
	void OnSoundTrigger(GameEntity entity, ISet<SoundTrigger> triggers);
}
