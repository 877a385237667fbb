/*
 * Declares single-method provider and callback contracts: colours, tool-tip text, sounds, image
 * keys and column headers for items or types, plus notices that filter preparation finished and of
 * an item count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace HSMControlApplication
{
	public interface IItemColorProvider
	{
		Color GetItemColor( Object item );
	}

	public interface IToolTipStringProvider
	{
		String GetToolTipString( Object obj );
	}

	public interface ISoundProvider
	{
		void Play( Object obj );
	}

	public interface IImageKeyProvider
	{
		String GetImageKey();
	}
	
	public interface IColumnHeaderProvider
	{
		IEnumerable< ColumnHeader > GetColumnHeaders( Type type );
	}

	public interface IFilterPreprationAware
	{
		void FilterPrepaired();
	}

	public interface IViewNotifyItemsAware
	{
		void NotifyCountOfItems( Int32 count );
	}

	/// <summary>
	/// The first five members match the WinForms View enum in name and order, so their numeric
	/// values line up; Grid has no counterpart there.
	/// </summary>
	public enum ViewType
	{
		LargeIcon,
		Details,
		SmallIcon,
		List,
		Tile,
		Grid,
	}
}
