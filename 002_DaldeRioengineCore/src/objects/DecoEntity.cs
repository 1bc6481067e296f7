/*
 * Decorative entity that draws a sprite sheet chosen by path and key, with an optional separate
 * Xbox path and key that are preferred when GameData.XBOX is set. Each setter retries loading,
 * which happens only once both path and key are non-empty, so they may be set in any order.
 * Loading resizes the hitbox to the render rectangle and reapplies any frame-hold override.
 */
using dataClasses.spriteSheetData;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.objects {
	public class DecoEntity : Entity {

		protected string _path, _key, _pathXBOX = "", _keyXBOX = "";

		public int frameHoldOverride {
			get {
				return _frameHoldOverride;
			} set {
				_frameHoldOverride = value;
				// A value above 0 forces that frame hold on every animation of the loaded sheet;
				// -1, the default, and any other value of 0 or less apply nothing.
				overrideFrameHold();
			}
		} protected int _frameHoldOverride = -1;

		public virtual string spriteSheetPath {
			get {
				if (GameData.XBOX && _pathXBOX != "") {
					return _pathXBOX;
				}
                return _path;
            } set {
                _path = value;
                setSpriteSheet();
            }
		} public virtual string spriteSheetPathXBOX { set {
				_pathXBOX = value;
				setSpriteSheet();
		} }
		public virtual string spriteSheetKey {
			get {
				if (GameData.XBOX && _keyXBOX != "") {
					return _keyXBOX;
				}
                return _key;
            } set {
                _key = value;
                setSpriteSheet();
            }
		} public virtual string spriteSheetKeyXBOX { set {
			_keyXBOX = value;
			setSpriteSheet();
		} }

		public DecoEntity(float xVal, float yVal) : base(xVal, yVal, null) {
			updateInWorldUpdate = false;
		}

		public void setSize(float newW, float newH) {
			// Sizes are truncated to whole pixels, and the hitbox offset is reset to 0, 0.
			setHitbox((int)newW,(int)newH,0,0);
		}

		protected void overrideFrameHold() {
			if (_frameHoldOverride <= 0) { return; }
			if (renderObject.spriteSheet == null || renderObject.spriteSheet.data==null || renderObject.spriteSheet.data.animation==null) { return; }
			foreach(SpriteSheetAnimationData s in renderObject.spriteSheet.data.animation) {
				s.frameHold = _frameHoldOverride;
			}
		}

		protected void setSpriteSheet () {
			if (spriteSheetPath==null || spriteSheetPath=="") { return; }
			if (spriteSheetKey == null || spriteSheetKey=="") { return; }
			renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(spriteSheetPath, spriteSheetKey, ContentType));
			setHitboxTo(renderObject.renderRect);
			overrideFrameHold();
		}

		public bool forward { set { } }
	}
}
