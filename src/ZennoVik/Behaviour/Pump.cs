/*
 * Makes a component pulse in size. After an initial delay, a named sequence on the component
 * starts a second named sequence. That second sequence swells the component to pumpScale and back,
 * then waits waitPerCycle. The quickly variant does two short 0.1-second beats per cycle instead
 * of one 0.5-second swell and a 0.25-second return. AddComponentTo sets the parameters and the
 * component, Start begins pumping, PumpStop halts both sequences but keeps them, and OnDestroy
 * stops and removes them.
 */
using ZennoVik.Component;
using ZennoVik.Utility;

namespace ZennoVik.Behaviour {
	public class Pump : Base {
		private float delay;
		private float pumpScale = 1.0f;
		private float waitPerCycle = 1.0f;

		private bool quickly = false;

		/// <summary>
		/// The overloads fill in defaults in a chain: delay 0, pumpScale 1.1, waitPerCycle 1.0 and
		/// quickly false. The 1.1 scale here differs from the field's 1.0 default.
		/// </summary>
		public static Pump AddComponentTo(ZennoVik.Component.Base component) {
			return Pump.AddComponentTo(component, 0.0f);
		}

		public static Pump AddComponentTo(ZennoVik.Component.Base component, float delay) {
			return Pump.AddComponentTo(component, delay, 1.1f);
		}

		public static Pump AddComponentTo(ZennoVik.Component.Base component, float delay, float pumpScale) {
			return Pump.AddComponentTo(component, delay, pumpScale, 1.0f);
		}

		public static Pump AddComponentTo(ZennoVik.Component.Base component, float delay, float pumpScale, float waitPerCycle) {
			return Pump.AddComponentTo(component, delay, pumpScale, waitPerCycle, false);
		}

		public static Pump AddComponentTo(ZennoVik.Component.Base component, float delay, float pumpScale, float waitPerCycle, bool quickly) {
			// Only one Pump is allowed per GameObject, so a second call returns null rather than a
			// new instance.
			if (component.gameObject.HasBehaviour<Pump>()) {
				return null;
			}
			
			var instance = component.gameObject.AddComponent<Pump>();
			instance.delay = delay;
			instance.pumpScale = pumpScale;
			instance.waitPerCycle = waitPerCycle;
			instance.quickly = quickly;
			instance.component = component;
			return instance;
		}

		public void Start() {
			// Without a component, as when the Pump was not created through AddComponentTo,
			// nothing starts.
			if (null == component) {
				return;
			}
			PumpStart();
		}

		public void PumpStart() {
			var sequenceContainer = component.sequence.InitOrLoad("Behaviour:Pump");

			sequenceContainer.Wait(delay);
			if (quickly) {
				sequenceContainer.Add(() => {
					// Both branches use the same loop sequence name, which is the name PumpStop
					// and OnDestroy look up.
					component.sequence.InitOrLoad( "Behaviour:Pump:Loop", true).Add(()=> {
						component.Swell(pumpScale, 0.1f);
					}).WaitForFinishTween().Add(()=> {
						component.Swell(1.0f, 0.1f);
					}).WaitForFinishTween().Add(()=> {
						component.Swell(pumpScale, 0.1f);
					}).WaitForFinishTween().Add(()=> {
						component.Swell(1.0f, 0.1f);
					}).WaitForFinishTween().Wait(waitPerCycle).Run(true);
				});
			} else {
				sequenceContainer.Add(() => {
					component.sequence.InitOrLoad( "Behaviour:Pump:Loop", true).Add(()=> {
						component.Swell(pumpScale, 0.5f);
					}).WaitForFinishTween().Add(()=> {
						component.Swell(1.0f, 0.25f);
					}).WaitForFinishTween().Wait(waitPerCycle).Run(true);
				});
			}
			sequenceContainer.Run(true);
		}

		public void PumpStop() {
			if (component.sequence.Exists("Behaviour:Pump")) {
				component.sequence.Load("Behaviour:Pump").StopImmediately();
			}
			if (component.sequence.Exists("Behaviour:Pump:Loop")) {
				component.sequence.Load("Behaviour:Pump:Loop").StopImmediately();
			}
		}

		public void OnDestroy() {
			if (null == component) {
				return;
			}
			if (component.sequence.Exists("Behaviour:Pump")) {
				component.sequence.Load("Behaviour:Pump").StopImmediately();
				component.sequence.Remove("Behaviour:Pump");
			}
			if (component.sequence.Exists("Behaviour:Pump:Loop")) {
				component.sequence.Load("Behaviour:Pump:Loop").StopImmediately();
				component.sequence.Remove("Behaviour:Pump:Loop");
			}
		}
	}
}
