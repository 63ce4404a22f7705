/*
 * Wraps a deferred call: BaseAction stores an argument array and offers empty execute overloads
 * for subclasses to fill in. ReflectionAction finds a method on a target object by reflection and
 * invokes it with either the stored arguments or arguments passed in at call time.
 */
using System;
using System.Reflection;


namespace ZenriTec.Objects.Base
{
	public class BaseAction
	{
		protected readonly object[] mParams;

		public BaseAction (object[] param)
		{
			mParams = param;
		}

		public virtual void execute ()
		{
		}

		public virtual void execute (object[] param)
		{
		}
		
		/// <summary>
		/// ReflectionAction's params constructor receives an empty array, not null, when given no
		/// extra arguments, so this is still true then.
		/// </summary>
		public bool hasParams () {
			return (mParams != null);
		}
	}

	public class ReflectionAction<T> : BaseAction
		where T: class
	{
		private readonly T mCallingObject;
		private readonly string mCallingMethodStr;
		private MethodInfo mCallingMethod;

		public ReflectionAction (T callingObject, string callingMethod, params object[] param) : base(param)
		{
			mCallingObject = callingObject;
			mCallingMethodStr = callingMethod;
		}

		public ReflectionAction (T callingObject, MethodInfo callingMethod, object[] param) : base(param)
		{
			mCallingObject = callingObject;
			mCallingMethod = callingMethod;
		}

		public override void execute ()
		{
			if (mCallingObject != null) {
				try {
					// When a method name was given, the lookup runs again on every call and
					// replaces any cached MethodInfo. Any exception from the lookup or the
					// invocation is caught and dropped.
					if (!String.IsNullOrEmpty(mCallingMethodStr)) {
						mCallingMethod = mCallingObject.GetType().GetMethod(mCallingMethodStr);
					}
					mCallingMethod.Invoke (mCallingObject, mParams);
				} catch(Exception) {
				}
			}
		}

		public override void execute (object[] param)
		{
			if (mCallingObject != null) {
				try {
					if (!String.IsNullOrEmpty(mCallingMethodStr)) {
						mCallingMethod = mCallingObject.GetType().GetMethod(mCallingMethodStr);
					}
					mCallingMethod.Invoke(mCallingObject, param);
				} catch(Exception) {
				}
			}
		}
	}
}
