/*
 * Names a world-completion event after the world number string, so "3" gives "World_3_Completed".
 * Its parameters are the user, session and app-version set plus race and lifetime counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code {
  public class AE_WorldCompleted : AE_DrasatorEvent {

    readonly string worldNumber;

    public override string eventName => "World_" + worldNumber + "_Completed";

    public AE_WorldCompleted(string worldNumber) {
      this.worldNumber = worldNumber;
    }

    public override IDictionary<string, string> flurryParams() =>
      createParams().addRaceDaySessionParams();
  }
}
