using System;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services
{
	/// <summary>
	/// Wait service provides you tools to wait based on time.<br></br>
	/// </summary>
	public interface IWaitService
	{
		/// <summary>
		/// This allows the task the specified amount of time to complete. 
		/// </summary>
		/// <param name="timeSpan">Number of seconds or milliseconds that the task should have to complete</param>
		Task WaitAsync(TimeSpan timeSpan, CancellationToken cancellationToken = default(CancellationToken));
	}
}
