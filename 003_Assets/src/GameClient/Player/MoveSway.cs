/*
 * Computes a sway offset for an avatar and triggers footstep sounds. Each frame it copies the
 * avatar's CharacterState, picks target amplitudes and a frequency from the move and body values,
 * eases the amplitudes toward the targets and advances time. The horizontal offset is a sine at
 * that frequency. The vertical offset is a sine at twice that frequency with a phase shift, so it
 * completes two cycles per horizontal cycle. Each low point of the vertical motion can play a step
 * sound.
 */
using UnityEngine;

namespace GameClient.Player {
  public class MoveSway : MonoBehaviour {
    public ulong AvatarId = 0;

    public float RunHAmplitude = 0.0651956f;
    public float RunVAmplitude = 0.0354843f;
    public float WalkHAmplitude = 0.04f;
    public float WalkVAmplitude = 0.02f;
    public float RunFrequency = 1.875f;
    public float WalkFrequency = 1.25f;

    public Vector3 Offset;
    public float phase = 45; // phase shift in degrees
    public float AmplitudeGainSpeed = 0.003f, AmplitudeDecaySpeed = 0.003f;
    public float fineTunePhase = 0;
    private float freq;
    private float t;

    private float hAmp = 0.0f;
    private float vAmp = 0.0f;
    private bool left = false;
    public float prevCos = 0.0f;
    private Common.CharacterState? prevState;

    public void Update() {
      var match = GameMatch.instance;
      var state = new Common.CharacterState();
      if (!match.gamestate.tables.characterState.TryGetCopy(AvatarId, ref state))
        return; // player may not yet exist in gamestate

      float targetH=0.0f, targetV=0.0f;
      if (state.move == Common.CharacterState.Move.Run) {
        targetH = RunHAmplitude;
        targetV = RunVAmplitude;
        if (prevState == null || prevState?.move != state.move) {
          // Rebases the phase so the sine argument does not jump when the frequency changes. At
          // freq 1.25, t 2 and phase 0 the argument is 5π. After switching to 1.875, the phase
          // becomes 5π − 7.5π = −2.5π, which gives 7.5π − 2.5π = 5π again.
          fineTunePhase = 2*Mathf.PI * freq * t + fineTunePhase;
          freq = RunFrequency;
          fineTunePhase = fineTunePhase - 2*Mathf.PI * freq * t;
        }
      } else if (state.move == Common.CharacterState.Move.Walk) {
        if (state.body == Common.CharacterState.Body.Stand) {
          targetH = WalkHAmplitude;
          targetV = WalkVAmplitude;
          if (prevState == null || prevState?.move != state.move) {
            fineTunePhase = 2*Mathf.PI * freq * t + fineTunePhase;
            freq = WalkFrequency;
            fineTunePhase = fineTunePhase - 2*Mathf.PI * freq * t;
          }
        } else if (state.body == Common.CharacterState.Body.Crouch) {
          targetH = 0.0f;
          targetV = 0.0f;
        }
      }
      hAmp = Mathf.MoveTowards(hAmp, targetH, Time.deltaTime * hAmp < targetH ? AmplitudeGainSpeed : AmplitudeDecaySpeed);
      vAmp = Mathf.MoveTowards(vAmp, targetV, Time.deltaTime * vAmp < targetV ? AmplitudeGainSpeed : AmplitudeDecaySpeed);
      t += Time.deltaTime;
      // Once both amplitudes reach zero, time and phase restart, so the next sway begins from
      // argument zero.
      if (Mathf.Max(hAmp, vAmp) <= Mathf.Epsilon) {
        t = 0.0f;
        fineTunePhase = 0.0f;
      }
      var arg = 2*Mathf.PI * freq * t + fineTunePhase;

      Offset.x = hAmp * Mathf.Sin(arg); // the value of the oscillating sine varies between -A and A
      Offset.y = vAmp * Mathf.Sin(2f*arg + phase*Mathf.Deg2Rad); // the value of the oscillating sine varies between -A and A
      // add footstep sounds
      var cos2 = Mathf.Cos(2.0f*arg + phase*Mathf.Deg2Rad);
      // cos2 is the slope of the vertical sine. A rise from negative to non-negative while the
      // offset is below zero marks the lowest point of the vertical motion.
      if (Offset.y < 0.0f && prevCos < 0.0f && cos2 >= 0.0f) {
        RaycastHit hit;
        var ray = new Ray(transform.position + new Vector3(0.0f, 0.3f, 0.0f), Vector3.down);
        var sound = "";
        if (UnityEngine.Physics.Raycast(ray, out hit, 1.0f) && hit.collider.sharedMaterial != null) {
          sound = hit.collider.sharedMaterial.name;
          // The foot only alternates when a sound is played. That happens when the ray, cast from
          // 0.3 above the pivot for 1 unit, hits a collider that has a physics material, whose
          // name selects the sound.
          left = !left;
          Audio.AudioManager.PlayStepSoundEffect(transform.position, sound, left, GameMatch.instance.localAvatarID == AvatarId);
        }
      }
      prevCos = cos2;
      prevState = state;
    }
  }
}
