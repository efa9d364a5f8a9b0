/*
 * Timed highlight state for a grid element; subclasses draw each state. SetState checks whether
 * the new state may replace the current one and resets a countdown to highlightMaxTime. A single
 * ShowHighlight coroutine decrements that countdown each frame and forces Clear when it runs out.
 * Asking again for the active non-Clear state only extends the timer. ForceClear redraws as clear
 * without changing currentState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GridHighlight : MonoBehaviour {
		public float highlightMaxTime;
		float highlightTime;

		public enum DisplayState {
				Clear,
				Invalid,
				Highlight,
				Construction,
                Quest,
                TriplePulse
		}

		DisplayState currentState;
		protected bool showingHighlight = false;


		protected abstract void DisplayHighlight();

		protected abstract void DisplayInvalid();

		protected abstract void DisplayClear();

		public virtual void SetState(DisplayState state, bool overrideCurrent = false) {
				// Repeating the current non-Clear state only restarts the countdown; nothing is
				// redrawn.
				if(state != DisplayState.Clear && currentState == state ) {
						highlightTime = highlightMaxTime;
						return;
				}

				if( !overrideCurrent && !CheckOverrides( state, currentState )) {
						return;
				}
				currentState = state;

				if( state != DisplayState.Clear ) {
						highlightTime = highlightMaxTime;

						// A running countdown picks up the refreshed highlightTime, so a second
						// coroutine is not started.
						if( !showingHighlight ) {
								StartCoroutine( ShowHighlight());
						}
				}
				else {
						// A countdown still running sees false when it resumes, exits, and calls
						// SetState(Clear, true) once more.
						showingHighlight = false;
				}

				if( state == DisplayState.Highlight ) {
						DisplayHighlight();
				}
				else if( state == DisplayState.Invalid ) {
						DisplayInvalid(); 
				}
				else if ( state == DisplayState.Construction) {
						DisplayConstruction();
				}
                else if (state == DisplayState.Quest)
                {
                    DisplayQuest();
                }
                else if (state == DisplayState.TriplePulse)
                {
                    DisplayTriplePulse();
                }
				else {
						DisplayClear();
				}
		}

		// called by combine UI to clear ANYWAYS
		public void ForceClear() 
		{
			DisplayClear ();
		}

		protected virtual void DisplayConstruction() {
		}

        protected virtual void DisplayQuest() { }

        protected virtual void DisplayTriplePulse() { }

		IEnumerator ShowHighlight() {
				showingHighlight = true;
				while( showingHighlight ) {
						highlightTime -= Time.deltaTime;

						// With highlightMaxTime 1, highlightTime turns negative after about a
						// second of frames. The loop then ends and Clear is forced with
						// overrideCurrent true, which bypasses CheckOverrides.
						showingHighlight = ( highlightTime >= 0);

						yield return null;
				}

				SetState( DisplayState.Clear, true );
		}

		/// <summary>
		/// Highlight, Invalid, Quest and TriplePulse always win, and Construction only replaces
		/// Clear. Clear itself returns false, so it takes effect only when overrideCurrent is set.
		/// </summary>
		bool CheckOverrides( DisplayState newState, DisplayState oldState ) {
				if( newState == DisplayState.Highlight || newState == DisplayState.Invalid ) {
						return true;
				}

                if (newState == DisplayState.Quest)
                    return true;

                if (newState == DisplayState.TriplePulse)
                    return true;

				if( newState == DisplayState.Construction && oldState == DisplayState.Clear ) 
                    return true;

				return false;
		}
}
