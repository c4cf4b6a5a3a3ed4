/*
 * Receives the page changes of a tk2dUIScrollPage: OnUpdatePage while it moves, OnChangedPage when
 * it has settled.
 */
using UnityEngine;

public interface IScrollPage
{
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}
