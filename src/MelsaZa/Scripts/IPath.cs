/*
 * Declares a generic path contract with two lists of T, indexed access, and add, clear and init
 * operations, but no implementation.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Simple Path.
/// </summary>
namespace MelsaZa
{
	public interface IPath<T>
	{
		List<T> path{
			get;
			set;
		}
		List<T> path_curve{
			get;
			set;
		}

		void Add (T m_node);

		T this[int pos]{
			get;
			set;
		}

		void Clear ();

		void Init ();
	}
}
