/*
 * Builds a binary search tree in which a value smaller than a node goes left and any other value,
 * including an equal one, goes right, so duplicates are kept. Insert recurses through Node.Insert,
 * while InsertIter walks the same path in a loop, so both place each value in the same spot.
 */
using System;

public class BinaryTree<T> where T:IComparable {
	Node<T> root;

	public void Insert(T newData){
		Node<T> item = new Node<T>();
		item.data = newData;

		if (root == null){
			root = item;
		}else{
			root.Insert(item);
		}
	}

	/**
	 * Iterative version of Insert
	 */
	public void InsertIter(T newData){
		Node<T> item = new Node<T>();
		item.data = newData;
		if (root == null){
			root = item;
		}else{
			Node<T> curNode = root;
			while(true){
				// CompareTo above zero means this node's value is larger, so the new item goes to
				// the left.
				if (curNode.data.CompareTo(item.data)>0){
					if (curNode.left==null){
						curNode.left = item;
						break;
					}else{
						curNode = curNode.left;
					}
				}else{
					if (curNode.right==null){
						curNode.right = item;
						break;
					}else{
						curNode = curNode.right;
					}
				}
			}
		}
	}

	// Node inner-class
	public class Node<T> where T:IComparable {
		public T data;
		public Node<T> left;
		public Node<T> right;

		public void Insert(Node<T> item) {
			if (data.CompareTo(item.data) > 0) {
				if (left == null) {
					left = item;
				} else {
					left.Insert(item);
				}
			} else {
				if (right == null) {
					right = item;
				} else {
					right.Insert(item);
				}
			}
		}
	}
}
