/*
 * Plays frame animations from a sprite sheet on the owner entity. An animation is looked up in the
 * global animation database by the key animSet_componentName_animName, with one record picked at
 * random when several share that key. Each record lists its frames, with names and times, plus a
 * rule for what happens when it finishes. Update counts down the current frame's time and steps
 * frameIndex by Direction, which is 1 forward, -1 backward after a bounce, or 0 once stopped; each
 * frame change updates the source rectangle and centres the owner's origin on the frame.
 */
using System;
using Microsoft.Xna.Framework;
		
namespace _Core
{
	public class AnimatedTexture2DComponent : Texture2DSpriteSheetComponent, IUpdateable, iDrawableSpriteBatch
	{
		public override String name() { return componentName; }
		public String AnimName { get { return animName; } }
		public int Direction { get { return direction; } set { direction = value; } }
		
		public AnimatedTexture2DComponent( Entity _EntityOwner, string _componentName, string _animSet, SpriteSheet _spriteSheet, string _animName)
			: base(_EntityOwner, _spriteSheet)
		{
			componentName			= _componentName;
			animSet					= _animSet;
			SetAnimation(_animName);
		}
		
		public bool Finished()		{ return 0 == Direction; }
		/// <summary>
		/// An animation counts as static when it has one frame or has stopped, and the current
		/// frame's time is zero. Update never advances a static animation.
		/// </summary>
		bool StaticAnim()			{ return (1 == animRecord.AnimFrames.Count || Direction == 0) && 0 == animRecord.AnimFrames[frameIndex].Time; }
		
		public void SetAnimation(String _animName)				
		{ 
			SetAnimation(_animName, false);
		}
		
		public void SetAnimation(String animName, bool forceOverride, int _frameTimeInMs)
		{
			if(SetAnimation(animName, forceOverride)) {
				frameTimeInMs = _frameTimeInMs;
			}
		}
		
		public bool SetAnimation(String _animName, bool forceOverride)
		{		
			// Unless forced, a running animation that cannot be interrupted refuses the change,
			// while a finished one always accepts it.
			if(false == forceOverride && 
			   null != animRecord && 
			   false == Finished() && 
			   false == animRecord.CanBeInterrupted) 
			{
				return false;
			}
			
			AnimDB animDB			= GameBase.ptr.Database.Get(AnimDB.key) as AnimDB;
			// For example, set "hero", component "body" and animation "walk" give the key
			// "hero_body_walk".
			string key				= animSet + "_" + componentName + "_" + _animName;
			AnimRecordList animList = animDB.Get(key);
			
			int randomIndex			= animList.Count > 1 ? GameBase.ptr.Rand.GetInt(animList.Count) : 0;
			AnimRecord newAnimRecord= animList[randomIndex];
			// Getting back the record that is already playing leaves playback untouched and
			// returns false, so asking again for the current animation does not restart it.
			if(newAnimRecord != animRecord) {							
				animName				= _animName;
				animRecord				= newAnimRecord;
				
				frameIndex				= 0;
				frameTimeInMs			= animRecord.AnimFrames[frameIndex].Time;
				
				sourceRectangle			= spriteSheet.SourceRectangle(animRecord.AnimFrames[frameIndex].Name);
				EntityOwner.TextureSize = Temp.Vector2(sourceRectangle.Width, sourceRectangle.Height);	
				EntityOwner.Origin 		= EntityOwner.TextureSize;
				EntityOwner.Origin /= 2;
				// Direction is reset to 1 on each change, or to 0 when the new animation is
				// static.
				Direction = StaticAnim() ? 0 : 1;			
				return true;
			}
			return false;
		}

		public void Update(GameTime gameTime)
		{
			if(false == StaticAnim()) {
				frameTimeInMs -= gameTime.ElapsedGameTime.Milliseconds;
				if(frameTimeInMs <= 0) {
					int newIndex = frameIndex + Direction;	
						if(newIndex < 0 || newIndex == animRecord.AnimFrames.Count) {
							switch(animRecord.OnFinish) {
							// Loop wraps to the other end: past the last frame back to frame 0, or
							// below frame 0 to the last frame.
							case AnimOnFinish.Loop:				frameIndex = newIndex < 0 ? animRecord.AnimFrames.Count-1 : 0; break;
							// Bounce reverses Direction and stays on the end frame, so that frame
							// is shown for one more period before the playback turns back.
							case AnimOnFinish.Bounce:			Direction = -Direction; frameIndex = newIndex < 0 ? 0 : animRecord.AnimFrames.Count-1;; break;
							// Forces the idle animation, which resets the frame index, the timer
							// and the source rectangle itself. The check below then reads the new
							// record's finish rule.
							case AnimOnFinish.ChangeToIdle: 	SetAnimation("idle", true); break;
							// Stop leaves the last shown frame in place and sets Direction to 0,
							// so Finished reports true and the block below is skipped.
							case AnimOnFinish.Stop: 			Direction = 0; break;
							}
						} else {
							frameIndex = newIndex;
						}	
					
						if(Direction != 0 && animRecord.OnFinish != AnimOnFinish.ChangeToIdle) {							
							// Adding the new frame's time keeps any overshoot, so a 100 ms frame
							// reached with a remainder of -7 runs for 93 ms.
							frameTimeInMs += animRecord.AnimFrames[frameIndex].Time;
							sourceRectangle = spriteSheet.SourceRectangle(animRecord.AnimFrames[frameIndex].Name);	
							EntityOwner.Origin = Temp.Vector2(sourceRectangle.Width / 2f, sourceRectangle.Height / 2f);
						}
				}
			
			}
		}
		
		String componentName, animSet;
		String animName;
		AnimRecord animRecord;
				
		int frameTimeInMs;
		int frameIndex, direction;	
	}		
}
