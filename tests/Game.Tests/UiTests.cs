/*
 * Unit-tests two UI helpers directly, without the scripted player. ScrollDataSource is checked as
 * a keyed list through add, update, remove, sort, select and clear. NodeView is checked on a small
 * GameObject tree, built by hand with a hidden panel, which it queries through GetVariableAs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalleLio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiTests
    {
        [Fact]
        public void ScrollDataSourceAddsUpdatesRemovesSortsAndSelects()
        {
            var source = new ScrollDataSource();
            ScrollItem selected = null;
            source.OnSelectItem = item => selected = item;
            source.AddOrUpdateItem("a", 1);
            source.AddOrUpdateItem("b", 2);
            source.AddOrUpdateItem("c", 3, true);
            // Updating key b replaces its data in place, so the order stays a, b, c.
            source.AddOrUpdateItem("b", 20);
            Assert.Equal(new object[] { 1, 20, 3 }, source.Items.Select(i => i.Data));

            source.RemoveItem("a");
            // Removing a missing key changes nothing, so the count is 2 after only "a" goes.
            source.RemoveItem("missing");
            Assert.Equal(2, source.ItemCount);

            source.RemoveSortFuncAfterSorted = true;
            // Ascending by data: c (3) before b (20). With RemoveSortFuncAfterSorted set, one
            // TriggerUpdate sorts and then drops SortFunc.
            source.SortFunc = (x, y) => (int)x.Data < (int)y.Data ? -1 : 1;
            source.TriggerUpdate();
            Assert.Equal(new[] { "c", "b" }, source.Items.Select(i => i.Key));
            Assert.Null(source.SortFunc);
            // With SortFunc gone, d is appended last even though its data, 1, is the smallest.
            source.AddOrUpdateItem("d", 1);
            Assert.Equal(new[] { "c", "b", "d" }, source.Items.Select(i => i.Key));

            source.SelectIndex(1);
            Assert.Equal("b", selected.Key);
            Assert.True(selected.Selected);
            var b = selected;
            // Clearing the selection unselects b, but selected still refers to b, so OnSelectItem
            // is not handed null.
            source.SelectItem(null);
            Assert.False(b.Selected);
            Assert.Same(b, selected);
            source.Clear();
            Assert.Equal(0, source.ItemCount);
        }

        [Fact]
        public void NodeViewFindsTheNearestNamedPartEvenWhenHidden()
        {
            var root = new GameObject("UITest");
            var view = root.AddComponent<NodeView>();
            var panel = new GameObject("Panel");
            panel.AddComponent<RectTransform>();
            panel.transform.SetParent(root.transform);
            // The panel is inactive, yet lookups below it must still succeed.
            panel.SetActive(false);
            var deep = new GameObject("lbName");
            deep.transform.SetParent(new GameObject("Inner").transform);
            deep.transform.parent.SetParent(panel.transform);
            deep.AddComponent<Text>().text = "deep";
            var near = new GameObject("lbName");
            near.transform.SetParent(panel.transform);
            near.AddComponent<Text>().text = "near";

            // The lbName directly under Panel wins over the deeper one under Inner.
            Assert.Equal("near", view.GetVariableAs<Text>("lbName").text);
            Assert.Same(panel.transform, view.GetVariableAs<RectTransform>("Panel"));
            // A name match without the asked-for component gives null, not another match.
            Assert.Null(view.GetVariableAs<Image>("lbName"));
            Assert.Null(view.GetVariableAs<Text>("Missing"));
            // The root itself is not among the parts it can find.
            Assert.Null(view.GetVariableAs<Transform>("UITest"));
            UnityEngine.Object.Destroy(root);
        }
    }
}
