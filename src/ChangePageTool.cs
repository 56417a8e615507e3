/*
 * Splits a data list into pages of display objects. CalculatePage fetches fresh data and derives
 * the page count, and SetPage clears the current objects and creates one for each item on the
 * page. Pages are numbered from 1 and wrap at both ends. m_Datas is filled only by CalculatePage,
 * which Refresh and DesignationPage call; ChangePage reuses the last fetched list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 翻頁
/// </summary>
public class ChangePageTool<T1,T2> where T2:GeneralObj{
	protected readonly Func<List<T1>> m_DataSource;
	protected readonly Func<T1,T2> m_ObjCreater;
	protected readonly int m_NumPrePage;
	protected List<T1> m_Datas;
	protected List<T2> m_Objs = new List<T2>();

	public int m_nNowPage{ get; protected set; }
	public int m_nMaxPageNum{ get; protected set; }
	public List<T2> m_ObjsList { get { return m_Objs; } }

	public ChangePageTool(Func<List<T1>> aDataSource
	                      , Func<T1,T2> aObjCreater
	                      , int nNumPrePage
	) {
		m_NumPrePage = nNumPrePage;
		m_DataSource = aDataSource;
		m_ObjCreater = aObjCreater;
	}

	public virtual void ChangePage(bool bNext){
		// With 0 or 1 pages there is nothing to switch to.
		if (m_nMaxPageNum <= 1) {
			return;
		}
		int nPage = m_nNowPage + (bNext?1:-1);		
		ClampPage (ref nPage);
		SetPage (nPage);
	}

	public virtual void Refresh(){
		CalculatePage ();
		SetPage (1);
	}

	protected virtual void CalculatePage(){
		m_Datas = m_DataSource ();
		int remainder = 0;
		int quotient = Math.DivRem(m_Datas.Count, m_NumPrePage, out remainder);
		// Rounds up: 25 items at 10 per page give quotient 2, remainder 5, so 3 pages; an empty
		// list gives 0.
		m_nMaxPageNum = quotient + ((remainder>0)?1:0);
	}

	protected virtual void ClampPage(ref int nPage){
		if (nPage > m_nMaxPageNum) {
			// Going past the last page returns to page 1, and going below 1 goes to the last page.
			nPage = 1;
		} else if (nPage < 1) {
			nPage = m_nMaxPageNum;
		}
	}

	public virtual void DesignationPage(int nPage){
		CalculatePage ();
		ClampPage(ref nPage);
		SetPage (nPage);

	}
	
	protected virtual void SetPage(int nPage){
		// For example, page 3 at 10 per page skips 20 items.
		IEnumerable<T1> datas = m_Datas.Skip ((nPage-1) * m_NumPrePage).Take (m_NumPrePage);
		TalvoviaTool.ClearObj<T2> (m_Objs);
		foreach (T1 data in datas) {
			m_Objs.Add(m_ObjCreater(data));
		}
		m_nNowPage = nPage;
	}
}
