/*
 * Wraps one sound-bank cue and, when it is positional, pans and attenuates it by its 2D distance
 * from SoundManager.listenerPoint. The owner must call Update each frame: it recomputes pan and
 * volume, and once the cue has stopped it unregisters the sound from SoundManager and disposes the
 * cue. A name the bank cannot provide leaves the cue null, and every method then does nothing.
 */
using dataClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.file;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using System;

namespace DaldeRio.engineCore.sound {
	public class PositionalSound {
		
		private Cue _cue;
		private AudioEmitter _audioEmitter;
		private Vector3 _soundpos;
		private Vector2 _coord;
		private bool _doPos = true;
		public bool DoPos { get { return _doPos; } }
		public Vector2 Position { get { return _coord; } }
		public float Y { get { return _coord.Y; } set { _coord.Y = value; } }
		public float X { get { return _coord.X; } set { _coord.X = value; } }

		public PositionalSound(string audioName, int X, int Y, SoundBank sfxBank, bool doPos = false) {

			try
			{
				_cue = sfxBank.GetCue(audioName);
			}
			catch (Exception)
			{
				// Any failure to fetch the cue is swallowed; with a null cue, Play, Stop,
				// SetVolume and Update do nothing and Name returns an empty string.
				_cue = null;
			}
			_audioEmitter = new AudioEmitter();
			// Only X of the emitter position ever changes, through SetPan; Y and Z stay at 1.
			_soundpos = Vector3.One;
			_coord = Vector2.Zero;
			_doPos = doPos;
			if (_doPos) {
				SetPosition(X,Y);
				SetVolume();
				Update();
			} else {
				SetVolume();
			}
		}

		public void SetPosition(float newX, float newY) {
			X = newX;
			Y = newY;
		}

		public void SetPan(float pan) {
			// Pan is clamped to -1..1, so every source 2048 or more units away pans fully to one
			// side.
			_soundpos.X = MathHelper.Clamp(pan, -1, 1);
			_audioEmitter.Position = _soundpos;

			if (_doPos && _cue != null) {
				_cue.Apply3D(SoundManager.listener, _audioEmitter);
			}
		}
		public void SetVolume(float vol=0) {
			float decibels = SoundManager.getConvert(vol);
            if (_cue != null && _cue.IsPlaying) {
                _cue.SetVariable("Volume", decibels);
            }
		}
		public string Name() {
			if (_cue == null) {
                return "";
			}
			return _cue.Name;
		}
		public void Play() {
			if (_doPos && _cue != null) { _cue.Apply3D(SoundManager.listener, _audioEmitter);}
			if (_cue != null) { _cue.Play(); }
			if (!_doPos) {
				SetVolume();
			}
		}
		public void Stop() {
			if (_cue != null && !_cue.IsStopped && !_cue.IsDisposed) {
				_cue.Stop(AudioStopOptions.Immediate);
			}
		}
		
		public void Update(GameTime gameTime = null) {
			if (_cue == null) {
				return;
			}
			if (_cue.IsStopped) {
				SoundManager.stopSound(this);
				_cue.Dispose();
				_cue = null;
				_audioEmitter = null;
				return;
			}
			if (!_doPos) { return; }
			// Pan grows linearly with distance, 2048 units giving 1, and turns negative for
			// sources left of the listener: at X 1024 with the listener at X 2048 on the same
			// line, the pan is -0.5 and SetVolume receives 0.5.
			float pan = Vector2.Distance(_coord,SoundManager.listenerPoint) / SoundManager.MAX_DISTANCE;
			if (_coord.X < SoundManager.listenerPoint.X) {
				pan = -Math.Abs(pan);
			}
			SetPan(pan);
			SetVolume(Math.Abs(pan));
		}
	}
}
