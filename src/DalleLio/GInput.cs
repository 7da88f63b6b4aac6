/*
 * Tracks the W, A, S and D keys as bits in a shared static mask and turns them into a movement
 * direction on the x/z plane. Enable maps the four keys and clears all state. Update must then run
 * every frame, because Unity reports a key down or up only in the frame it happens. Each change
 * recomputes the direction vector.
 */
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio {
	public class GInput {
		public static readonly int MoveStates = 30;
		private static Dictionary<int,int> mButtons = new Dictionary<int, int>();
		private static Dictionary<KeyCode, int> mKeyCodes = new Dictionary<KeyCode, int>();
		private static BitMask mKeyStates = new BitMask(0);
		private static Vector3 mKeyboardDirection;

		public static bool KeyboardMoved {
			get {
				return mKeyStates.Contains(MoveStates);
			}
		}

		public static Vector3 KeyboardDirection {
			get {
				return mKeyboardDirection;
			}
		}

		public static float Wheel {
			get {
				return Input.GetAxis("Mouse ScrollWheel");
			}
		}

		public static void Enable()
		{
			RegisterKeyCodeState(KeyCode.A, eKeyCodeState.Left);
			RegisterKeyCodeState(KeyCode.D, eKeyCodeState.Right);
			RegisterKeyCodeState(KeyCode.W, eKeyCodeState.Forward);
			RegisterKeyCodeState(KeyCode.S, eKeyCodeState.Back);
			mKeyStates.Reset(0);
			mKeyboardDirection.Set(0.0f,0.0f,0.0f);
		}

		public static void Disable()
		{

		}

		public static void RegisterKeyCodeState(KeyCode keyCode,eKeyCodeState keyState)
		{
			// Each key maps to one bit, 1 shifted left by the state's value; registering the same
			// key again replaces its bit.
			mKeyCodes[keyCode] = (1 << (int)keyState);
		}


		public static void Update(float deltaTime)
		{
			// A press adds the key's bit and a release removes it. Both are checked in that order,
			// so a press and release within one frame leave the bit cleared.
			foreach(KeyCode keycode in mKeyCodes.Keys) {
				if(Input.GetKeyDown(keycode)) {
					mKeyStates.AddStates(mKeyCodes[keycode]);
					UpdateKeyboardMovement();
				}
				if(Input.GetKeyUp(keycode)) {
					mKeyStates.RemoveStates(mKeyCodes[keycode]);
					UpdateKeyboardMovement();
				}
			}
		}

		private static bool ContainsKeyState(eKeyCodeState keyState)
		{
			return mKeyStates.Contains(1 << (int)keyState);
		}
		
		private static void UpdateKeyboardMovement() {
			// Opposite keys don't cancel: Right wins over Left and Forward over Back. Holding A
			// and D gives x = 1; releasing D then gives x = -1.
			if(ContainsKeyState(eKeyCodeState.Right)) {
				mKeyboardDirection.x = 1.0f;
			}
			else if(ContainsKeyState(eKeyCodeState.Left)) {
				mKeyboardDirection.x = -1.0f;
			}
			else {
				mKeyboardDirection.x = 0.0f;
			}
			if(ContainsKeyState(eKeyCodeState.Forward)) {
				mKeyboardDirection.z = 1.0f;
			}
			else if(ContainsKeyState(eKeyCodeState.Back)) {
				mKeyboardDirection.z = -1.0f;
			}
			else {
				mKeyboardDirection.z = 0.0f;
			}
		}
	}
}
