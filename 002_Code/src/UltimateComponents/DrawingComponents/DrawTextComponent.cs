/*
 * Draws a string of text at the owner entity's screen position plus an offset, using a font
 * fetched from the game's font manager. The origin handed to the draw call is recomputed from the
 * measured string whenever the text, the properties or the font change, so the justification
 * follows each change. With the outline style, the text is first drawn eight times in a
 * contrasting colour, each copy shifted one pixel in a different direction, and then once in its
 * own colour on top.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class DrawTextComponent : Component, iDrawableSpriteBatch
	{
		public override String name() { return ComponentCommonNames.drawText; }
		
		public DrawTextComponent( Entity _EntityOwner, FontType fontType, String _str, Color _color, Vector2 _offset, TextProperties _properties )
			:base(_EntityOwner)
		{	
			str					= _str;
			color 				= _color;
			properties			= _properties;
			offset				= _offset;		
			
			// SetFont must run after str and properties are assigned, because SetOrigin measures
			// str and reads properties.
			SetFont(fontType);
		}
		
		public void SetProperties(TextProperties _properties)
		{
			properties = _properties;
			SetOrigin();
		}
	
		public void SetText(String _str)
		{
			str = _str;
			SetOrigin();
		}
		
		private Vector2 MeasureString()
		{
			return font.MeasureString(str);
		}
		
		private void SetOrigin()
		{
			Vector2 dims			= font.MeasureString(str);
			// Left justification is checked first and wins if both flags are set. For example, a
			// string measuring 80x20 gets origin (0,0) when left-justified and (40,10) when
			// centred. With neither flag set it gets (80,20), which puts the text's far corner at
			// the draw position.
			origin					= FlagsHelper.IsSet(properties, TextProperties.JustifiedLeft)	? Vector2.Zero 
									: FlagsHelper.IsSet(properties, TextProperties.JustifiedCentre) ? dims / 2 : dims;
		}
		
		public void SetFont(FontType fontType)
		{
			font					= GameBase.ptr.FontManager.Get(fontType);	
			SetOrigin();
		}
		
		public void Draw(SpriteBatch spriteBatch)
		{
			Vector2 pos				= Temp.Vector2(EntityOwner.screenPosition() + offset);
			if(FlagsHelper.IsSet(properties, TextProperties.StyleOutline))
			{
				// Black text gets a white outline, and any other colour gets a black one.
				Color outlineColor  = color == Color.Black ? Color.White : Color.Black;
				for(int x = -1; x <= +1; ++x){
					for(int y = -1; y <= +1; ++y){
						// Skips the (0,0) offset so that only the eight surrounding copies form
						// the outline; the final draw below covers the centre.
						if(x != 0 || y != 0){
							spriteBatch.DrawString(font, str, Temp.Vector2(pos.X + x, pos.Y + y), outlineColor * EntityOwner.Alpha, EntityOwner.Rotation, origin, EntityOwner.Scale, EntityOwner.SpriteEffects, 0);
						}
					}
				}
			}
			
			spriteBatch.DrawString(font, str, pos, color * EntityOwner.Alpha, EntityOwner.Rotation, origin, EntityOwner.Scale, EntityOwner.SpriteEffects, 0 );
		}
		
		Vector2 offset			= new Vector2();
		TextProperties 	properties;
		Vector2 		origin;
		Color 			color;
		String 			str;
		SpriteFont 		font;
	}
}
