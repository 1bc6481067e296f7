/*
 * Shows a UI sprite that fades in from invisible, stays up for ShowDuration update ticks, then
 * fades out and hides itself, playing an optional sound when shown. Show resets the alpha and the
 * countdown and starts the cycle, and each update call then moves it one step through FadeIn,
 * Hold, FadeOut and Hide. Calling Hide early skips whatever is left of Hold. A ShowDuration of -1
 * keeps it up until Hide is called.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.ui
{
	public class EngineNotification : Entity
	{
		protected const float BASE_LAYER = 0.5f;
		protected const float TOP_LAYER = 0.4f;
		protected State CurrentState;
		protected uint Count;

		public string SFX{ get; set; }
		public int ShowDuration{ get; set; }

		public EngineNotification(float x, float y, string spritesheet, string key)
			: base(x, y, null)
		{
			ContentType = AssetLoader.ContentType.UI;
			layer = BASE_LAYER;
			renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(spritesheet, key, ContentType));
			Visible = false;
			ShowDuration = 500;
			CurrentState = State.Hide;
		}

		public virtual void Show(object args = null)
		{
			if (SFX != null)
			{
				SoundManager.playSound(SFX);
			}
			Alpha = 0;
			Visible = true;
			CurrentState = State.FadeIn;
			if (ShowDuration != -1)
			{
				// When ShowDuration is -1, Count keeps its old value, because CheckDuration never
				// reads it in that case.
				Count = (uint)ShowDuration;
			}
		}

		public virtual void Hide()
		{
			CurrentState = State.FadeOut;
		}

		public override void update()
		{
			base.update();
			switch (CurrentState)
			{
			case State.FadeIn:
				if (Alpha < 255)
				{
					// Alpha starts at 0 and climbs in steps of 5, so it reaches exactly 255 after
					// 51 updates, and the next update switches to Hold.
					Alpha += 5;
				}
				else
				{
					CurrentState = State.Hold;
				}
				break;
			case State.Hold:
				if (CheckDuration())
				{
					Hide();
				}
				break;
			case State.FadeOut:
				if (Alpha > 0)
				{
					Alpha -= 5;
				}
				else
				{
					CurrentState = State.Hide;
				}
				break;
			case State.Hide:
				Visible = false;
				break;
			default:
				break;
			}
		}

		protected enum State
		{
			FadeIn,
			FadeOut,
			Hold,
			Hide
		}

		protected bool CheckDuration()
		{
			if (ShowDuration == -1)
			{
				return false;
			}
			// Count goes down by one on each Hold tick, so a ShowDuration of 500 holds for 501
			// updates before Hide is called.
			if (Count == 0)
			{
				return true;
			}
			else
			{
				Count--;
				return false;
			}
		}

		protected byte Alpha
		{
			get
			{
				return renderObject.color.A;
			}
			set
			{
				// All four channels get the same value, so the white tint darkens and turns
				// transparent together.
				renderObject.color = new Color((int)value, (int)value, (int)value, (int)value);
			}
		}
	}



}
