/*
 * Exposes two text views for a symptom record and its type, and extends no base interface.
 */
using Android.Widget;

namespace DalveVel.Shared.ViewBinders
{
    public interface IDbView
    {
		TextView SymptomRecordTextView { get; }
		TextView SymptomRecordTypeTextView { get; }
	}
}
