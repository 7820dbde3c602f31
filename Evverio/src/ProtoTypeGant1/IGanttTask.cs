/*
 * Read-only view of one task row: identifiers, outline level, planned, actual and baseline dates,
 * plus costs, work and durations.
 */
using System;
using System.Windows.Forms;


namespace ProtoTypeGant1
{
	public interface IGanttTask
	{
		int ID						{get;}
		int UniqueID				{get;}
		int Outline					{get;}
		string TaskName			{get;}
		DateTime Start				{get;}
		DateTime ActualStart		{get;}
		DateTime BaselineStart		{get;}
		DateTime Finish				{get;}
		DateTime ActualFinish		{get;}
		DateTime BaselineFinish		{get;}
		RowKind Type			{get;}
		string Duration				{get;}
		string BaselineDuration		{get;}
		string ActualDuration		{get;}
		string RemainingDuration	{get;}
		/// <summary>
		/// Progress is an int, while durations, costs and work are strings that callers must parse
		/// before doing arithmetic.
		/// </summary>
		int PercentComplete			{get;}
		string Resource				{get;}
		string Cost					{get;}
		string BaselineCost			{get;}
		string FixedCost			{get;}
		string ActualCost			{get;}
		string RemainingCost		{get;}
		string OvertimeCost			{get;}
		string Work					{get;}
		string BaselineWork			{get;}
		string ActualWork			{get;}
		string RemainingWork		{get;}
	}
	
}
