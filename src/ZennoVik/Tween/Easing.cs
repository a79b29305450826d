/*
 * Tween options: easing curve names and loop modes both count up from 0. ValueType starts at 1 for
 * Float and 2 for Vector3, so 0 is not a named member.
 */
using UnityEngine;

namespace ZennoVik.Tween
{
	public enum EaseType
	{
		easeInQuad 		,
		easeOutQuad 		,
		easeInOutQuad 	,
		easeInCubic 		,
		easeOutCubic 		,
		easeInOutCubic 	,
		easeInQuart 		,
		easeOutQuart 	,
		easeInOutQuart 	,
		easeInQuint 		,
		easeOutQuint 	,
		easeInOutQuint 	,
		easeInSine 		,
		easeOutSine 		,
		easeInOutSine 	,
		easeInExpo 		,
		easeOutExpo 		,
		easeInOutExpo 	,
		easeInCirc 		,
		easeOutCirc 		,
		easeInOutCirc 	,

		linear 			,

		spring 			,

		easeInBounce 	,
		easeOutBounce 	,
		easeInOutBounce 	,

		easeInBack 		,
		easeOutBack 		,
		easeInOutBack 	,

		easeInElastic 	,
		easeOutElastic 	,
		easeInOutElastic ,

		punch 			,
	}

	public enum LoopType
	{
		none		,
		loop		,
		pingPong	,
	}

	public enum ValueType
	{
		Float = 1	,
		Vector3		,
	}
}
