/*
 * Scrolls credit lines loaded from the "credits_data" asset up the UI frame, fading them near its
 * edges, and stops a closing message at the frame's vertical centre. onShow must run
 * InitialPlacement before update moves the lines. After the message stops, pressing Start begins
 * key logging and blocks back, and a logged SQUID_CHEAT sequence grants an achievement and full
 * upgrades.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using BrabeVik.objects;
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.utils;

namespace BrabeVik.ui {
	public class Credits : BasicMenu {
		private const uint scroll_rate = 1;
		private const uint alpha_padding = 100;

		/// <summary>
		/// Moves a line up one unit per call and steps alpha by 10, so an opaque line fades out
		/// over 26 calls while below the frame bottom or within 100 units of the top, and fades in
		/// at that pace in between. All four colour channels take the alpha value.
		/// </summary>
		private Action<TextObject> scroll = (t) => {
			t.Y -= scroll_rate;

			byte alpha = t.Color.A;

			if (t.Y > DaldeRio.engineCore.GameData.UIFRAME.Bottom || t.Y < (float)DaldeRio.engineCore.GameData.UIFRAME.Top + alpha_padding) {
				//fade out up to bottom and top padding
				if (alpha > 0) {
					alpha = (byte)FP.clamp((alpha - 10), 0, 255);
				}
			} else {
				//maintain ful vis between padding
				if (alpha < 255) {
					alpha = (byte)FP.clamp((alpha + 10), 0, 255);
				}
			}

			t.Color = new Color(alpha, alpha, alpha, alpha);
		};

		private TextObject[] creditsText;
		private CreditsData data;
		private TextObject lastElement;
		private TextObject thanks;

		private bool cheatReady;

		public Credits() : base(0) {
			_useBg = false;
			focusGroup.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY; //works better if we don't use controller

			entities.Add(_backPrompt);

			data = AssetLoader.Load<CreditsData>("credits_data", AssetLoader.ContentType.Default);

			List<TextObject> lines = new List<TextObject>();

			TextObject header;
			TextObject body;

			foreach(Section section in data.Sections) {
				foreach(InfoElement info in section.InfoElements) {
					header = NewTextObject(info.Header, "font/Menu_20pt");
					header.TextboxWidth = 600;
					header.Align = TextObject.Alignment.Center;
					header.X = GameData.UIFRAME.Center.X - header.HalfWidth;
					lines.Add(header);

					body = NewTextObject(info.Body, "font/Menu_14pt");
					body.TextboxWidth = 600;
					body.Align = TextObject.Alignment.Center;
					body.X = GameData.UIFRAME.Center.X - body.HalfWidth;
					lines.Add(body);
				}
			}

			// Holds a header then a body for each entry, in section order.
			creditsText = lines.ToArray();

			lastElement = creditsText[creditsText.Length - 1];

			thanks = NewTextObject("Thank you for playing Rise of the Ravager!", "font/Menu_30pt");
			thanks.X = GameData.UIFRAME.Center.X - thanks.HalfWidth;
		}

		private void InitialPlacement() {
			int offset = GameData.UIFRAME.Bottom;
			int index = 0;
			// Walks sections in the constructor's order to fill header and body slots in pairs.
			// Example: a 20-unit header at the frame bottom puts its body at bottom+25; the next
			// header sits below that body by its height plus 50; each section adds 75 more.
			for(int s = 0; s < data.Sections.Length; s++) {
				for(int i = 0; i < data.Sections[s].InfoElements.Length; i++) {
					creditsText[index].Y = offset;
					creditsText[index].Color = new Color(0, 0, 0, 0);
					offset += (int)creditsText[index].Height + 5;
					index++;

					creditsText[index].Y = offset;
					creditsText[index].Color = new Color(0, 0, 0, 0);
					offset += (int)creditsText[index].Height + 50;
					index++;
				}

				offset += 75;
			}

			thanks.Y = lastElement.Y + GameData.UIFRAME.Height;
		}

		public override void onShow(object args = null) {
			cheatReady = false;

			InitialPlacement();

			base.onShow(args);
		}

		public override void update() {
			base.update();

			Array.ForEach(creditsText, scroll);

			// Screen Y grows downward, so the message rises until it reaches the centre and stays
			// there.
			if (thanks.Y > GameData.UIFRAME.Center.Y) {
				scroll(thanks);
			}

			if (thanks.Y <= GameData.UIFRAME.Center.Y) {
				cheatReady = true;
			}

			if (!cheatReady) {
				return;
			}

			if (focusGroup.InputPressed(GameInput.Key.Start)) {
				_disableBack = focusGroup.InputLogKeys = true;
			}

			if (focusGroup.InputLogged(GameData.SQUID_CHEAT)) {
				AchievementManager.TriggerAchievement(11, "");
				PlayerStatus.MaxUpgrade();
			}

			// Back stays disabled for as long as key logging is on.
			_disableBack = focusGroup.InputLogKeys;
		}		
	}
}
