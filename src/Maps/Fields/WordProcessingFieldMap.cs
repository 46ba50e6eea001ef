/*
 * String field map whose FetchGetOnly is always true, unlike ComputedFieldMap, where it is a
 * constructor choice.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
	public class WordProcessingFieldMap<T>: FieldMap<T> where T : class
	{	
		public WordProcessingFieldMap(string field, Action<T, string> mapAction)
			: base(field, mapAction)
		{
		}

		public override bool FetchGetOnly 
		{
			get 
			{
				return true;
			}
		}
	}
}
