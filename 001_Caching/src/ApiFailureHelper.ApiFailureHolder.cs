/*
 * Holds an ApiFailure together with an Action, both set by its constructor.
 */
using System;

public partial class ApiFailureHelper
{
	private partial class ApiFailureHolder
	{
		public ApiFailureHolder(ApiFailure f, Action retryAction)
		{
			this.f = f;
			this.retryAction = retryAction;
		}
	}
}
